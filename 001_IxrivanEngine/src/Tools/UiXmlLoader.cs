/*
 * Builds UI window trees from XML content files. Each element names a window class; its attributes
 * set common properties first and type-specific ones after, and its child elements become child
 * windows through recursion. Elements named template are built detached and stored under their
 * window name. Later elements clone them through a template attribute, so a template must appear
 * before its first use. Images are resolved by name through the atlas manager given to the
 * constructor.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Managers;
using Microsoft.Xna.Framework;

using Window = Ixrivan.Engine.Gui.Window;
using HorizontalAlignment = Ixrivan.Engine.Gui.HorizontalAlignment;
using VerticalAlignment = Ixrivan.Engine.Gui.VerticalAlignment;

namespace Ixrivan.Engine.Tools
{
    public class UiXmlLoader : GameComponent
    {
        private AtlasManager _atlasManager;
        private readonly Dictionary<string, Window> _windowTemplates = new Dictionary<string, Window>();

        public UiXmlLoader(Game game, AtlasManager atlasManager)
            : base(game)
        {
            // Disabled, so the component receives no per-frame updates; it is used only through
            // its load calls.
            Enabled = false;
            _atlasManager = atlasManager;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drops the stored templates and the atlas reference.
                ClearTemplates();
                _atlasManager = null;
            }
            base.Dispose(disposing);
        }

        public void ClearTemplates()
        {
            _windowTemplates.Clear();
        }

        public Window LoadWindow(string pathToXml)
        {
            var root = LoadXElement(pathToXml);
            if (root == null)
                return null;

            // The root element itself becomes the returned window; a root that is a template is
            // stored and yields null.
            return LoadWindow(root, null);
        }

        public void LoadWindow(string pathToXml, Window parentWindow)
        {
            var root = LoadXElement(pathToXml);
            if (root == null)
                return;

            // Here the root element only groups: each child is built under parentWindow, and the
            // root itself produces no window.
            foreach (var child in root.Elements())
            {
                LoadWindow(child, parentWindow);
            }
        }

        public XElement LoadXElement(string pathToXml)
        {
            XElement element;
            using (var stream = TitleContainer.OpenStream(pathToXml))
            {
                element = XDocument.Load(stream).Root;
            }
            // Trace.Assert reports a missing root, but null is still returned, and the public
            // LoadWindow overloads then do nothing.
            Trace.Assert(element != null, "Failed to load xml " + pathToXml);
            return element;
        }

        public Window GetTemplateWindow(string name)
        {
            Window wnd;
            if (_windowTemplates.TryGetValue(name, out wnd))
                return wnd;

            // A missing name is reported through Trace.Assert and null is returned, which makes
            // the caller skip the element and its children.
            Trace.Assert(false, string.Format("Missing window template '{0}'", name));
            return null;
        }

        private Window LoadWindow(XElement xmlWindow, Window parentWindow)
        {
            var isTemplate = false;
            // The element's local name is the class passed to CreateWindow, unless the name is
            // template.
            var wndClass = xmlWindow.Name.LocalName;
            string alias;
            XmlTools.GetStringAttribute(xmlWindow, "name", out alias);
            // A template element takes its class from the class attribute; without one, the
            // element and its children are skipped.
            if (wndClass == "template")
            {
                if (!XmlTools.GetStringAttribute(xmlWindow, "class", out wndClass))
                    return null;

                isTemplate = true;
            }

            Window wnd = null;
            string template;
            // A template attribute clones the stored window and attaches the copy to parentWindow;
            // further attributes and children then adjust the copy.
            if (XmlTools.GetStringAttribute(xmlWindow, "template", out template))
            {
                var templateWindow = GetTemplateWindow(template);
                if (templateWindow == null)
                    return null;

                wnd = templateWindow.Clone();
                wnd.Parent = parentWindow;
            }
            else
            {
                // When a name and a parent are both present, an existing child of that name is
                // reused. XML can therefore modify windows that already exist, such as those
                // brought in by a cloned template.
                if (!string.IsNullOrEmpty(alias) && parentWindow != null)
                {
                    wnd = parentWindow[alias];
                }
                if (wnd == null)
                {
                    wnd = GE.UiSystem.CreateWindow(wndClass);
						// Templates are left without a parent, detached from the tree being built.
						if (!isTemplate) {
							wnd.Parent = parentWindow;
						}
                }
            }

            if (wnd == null) return null;

            // Common attributes go first, then those of the concrete type.
            SetWindowAttributes(wnd, xmlWindow);
            SetClassSpecificAttributes(wnd, xmlWindow);

            // Children are built after this window's own attributes, each with this window as its
            // parent.
            foreach (var child in xmlWindow.Elements())
            {
                LoadWindow(child, wnd);
            }

            if (isTemplate)
            {
                // Stored under the name set from the name attribute, so a later template with the
                // same name replaces it. Returning null keeps templates out of the caller's
                // result.
                _windowTemplates[wnd.Name] = wnd;
                return null;
            }
            return wnd;
        }

        /// <summary>
        /// Applies the attributes of the first matching type among UiRectangle, RadioButton,
        /// CheckButton, Label, Image and Button, then returns. A window matching several of these
        /// types is configured only by the earliest branch.
        /// </summary>
        private void SetClassSpecificAttributes(Window wnd, XElement xmlWindow)
        {
            var rectangle = wnd as UiRectangle;
            if (rectangle != null)
            {
                Color color;
                if (XmlTools.GetColorAttribute(xmlWindow, "color", out color))
                    rectangle.Color = color;
                return;
            }

            var radio = wnd as RadioButton;
            if (radio != null)
            {
                string attrValue;
                if (XmlTools.GetStringAttribute(xmlWindow, "normalImage", out attrValue))
                {
                    // An image is assigned only when the atlas finds the name; otherwise the
                    // current image stays.
                    var image = _atlasManager[attrValue];
                    if (image != null)
                        radio.NormalImage = image;
                }
                if (XmlTools.GetStringAttribute(xmlWindow, "pressedImage", out attrValue))
                {
                    var image = _atlasManager[attrValue];
                    if (image != null)
                        radio.PressedImage = image;
                }
                if (XmlTools.GetStringAttribute(xmlWindow, "checkImage", out attrValue))
                {
                    var image = _atlasManager[attrValue];
                    if (image != null)
                        radio.CheckImage = image;
                }

                bool isChecked;
                if (XmlTools.GetBoolAttribute(xmlWindow, "checked", out isChecked))
                    radio.IsChecked = isChecked;
                return;
            }

            var chb = wnd as CheckButton;
            if (chb != null)
            {
                string attrValue;
                if (XmlTools.GetStringAttribute(xmlWindow, "normalImage", out attrValue))
                {
                    var image = _atlasManager[attrValue];
                    if (image != null)
                    {
                        chb.NormalImage = image;
                    }
                }
                if (XmlTools.GetStringAttribute(xmlWindow, "pressedImage", out attrValue))
                {
                    var image = _atlasManager[attrValue];
                    if (image != null)
                        chb.PressedImage = image;
                }
                if (XmlTools.GetStringAttribute(xmlWindow, "checkImage", out attrValue))
                {
                    var image = _atlasManager[attrValue];
                    if (image != null)
                        chb.CheckImage = image;
                }
                bool isChecked;
                if (XmlTools.GetBoolAttribute(xmlWindow, "checked", out isChecked))
                    chb.IsChecked = isChecked;
                return;
            }

            var label = wnd as Label;
            if (label != null)
            {
                string text;
                string font;
                if (XmlTools.GetStringAttribute(xmlWindow, "font", out font) )
                    label.Font = font + ".fnt";
                if (XmlTools.GetStringAttribute(xmlWindow, "text", out text))
                    label.Text = text;

                // Both axes start from the label's current values, so setting one keeps the other.
                var hAlign = label.TextAlignmentH;
                var vAlign = label.TextAlignmentV;
                var hasAlign = false;
                // Each axis is parsed into its own variable so a failed or missing value leaves
                // the current alignment in place.
                HorizontalAlignment parsedH;
                VerticalAlignment parsedV;
                if (XmlTools.GetEnumAttribute(xmlWindow, "hAlign", out parsedH))
                {
                    hAlign = parsedH;
                    hasAlign = true;
                }
                if (XmlTools.GetEnumAttribute(xmlWindow, "vAlign", out parsedV))
                {
                    vAlign = parsedV;
                    hasAlign = true;
                }

                // SetTextAlignment runs only when at least one axis was given.
                if (hasAlign)
                    label.SetTextAlignment(hAlign, vAlign);

                bool isMultiline;
                if (XmlTools.GetBoolAttribute(xmlWindow, "multiline", out isMultiline))
                    label.IsMultiline = isMultiline;

                Color color;
                if (XmlTools.GetColorAttribute(xmlWindow, "color", out color))
                    label.NormalTextColor = color;

                if (XmlTools.GetColorAttribute(xmlWindow, "disabledColor", out color))
                    label.DisabledTextColor = color;

                int lineSpacing;
                if (XmlTools.GetIntAttribute(xmlWindow, "lineSpacing", out lineSpacing))
                    label.LineSpacing = lineSpacing;
                return;
            }
            var image1 = wnd as Image;
            if (image1 != null)
            {
                Color color;
                if (XmlTools.GetColorAttribute(xmlWindow, "color", out color))
                    image1.Color = color;
                int rotation;
                // A missing or unparseable rotate yields 0, so the rotation is always set and
                // resets to 0 degrees when the attribute is absent.
                XmlTools.GetIntAttribute(xmlWindow, "rotate", out rotation);
                image1.RenderNode.RotationInDegrees = rotation;
                string src;
                if (!XmlTools.GetStringAttribute(xmlWindow, "src", out src))
                    return;
                // Without src the picture is left unchanged; with it, the atlas result is assigned
                // as returned.
                image1.Picture = _atlasManager[src];
                return;
            }
            var button = wnd as Button;
            if (button != null)
            {
                int rotation;
                // As for images, the rotation falls back to 0 when rotate is absent.
                XmlTools.GetIntAttribute(xmlWindow, "rotate", out rotation);
                button.RenderNode.RotationInDegrees = rotation;

                HorizontalAlignment hAlign;
                if (XmlTools.GetEnumAttribute(xmlWindow, "hAlign", out hAlign))
                    button.HorizontalAlignment = hAlign;

                VerticalAlignment vAlign;
                if (XmlTools.GetEnumAttribute(xmlWindow, "vAlign", out vAlign))
                    button.VerticalAlignment = vAlign;

                string text, font;
                if (XmlTools.GetStringAttribute(xmlWindow, "font", out font))
                    button.Font = font + ".fnt";
                if (XmlTools.GetStringAttribute(xmlWindow, "text", out text))
                    button.Text = text;

                string image;
                if (XmlTools.GetStringAttribute(xmlWindow, "normalImage", out image))
                {
                    var atlasImage = _atlasManager[image];
                    if (atlasImage != null)
                        button.NormalImage = atlasImage;
                }

                if (XmlTools.GetStringAttribute(xmlWindow, "pressedImage", out image))
                {
                    var atlasImage = _atlasManager[image];
                    if (atlasImage != null)
                        button.PressedImage = atlasImage;
                }

                if (XmlTools.GetStringAttribute(xmlWindow, "disabledImage", out image))
                {
                    var atlasImage = _atlasManager[image];
                    if (atlasImage != null)
                        button.DisabledImage = atlasImage;
                }
                return;
            }
        }

        private static void SetWindowAttributes(Window wnd, XElement xmlWindow)
        {
            string attrValue;
            if (XmlTools.GetStringAttribute(xmlWindow, "name", out attrValue))
                wnd.Name = attrValue;
            if (XmlTools.GetStringAttribute(xmlWindow, "tag", out attrValue))
                wnd.Tag = attrValue;

            int v1, v2;
            float f;
            bool b;

            int[] pos;
            // pos and size must hold exactly two numbers, such as "10;20" or "10,20"; a
            // non-numeric part makes the parser throw.
            if (XmlTools.GetIntsAttribute(xmlWindow, "pos", out pos) == 2)
                wnd.Position = new Vector2(pos[0], pos[1]);
            int[] size;
            if (XmlTools.GetIntsAttribute(xmlWindow, "size", out size) == 2)
                wnd.Size = new Vector2(size[0], size[1]);

            // x/y and w/h need both values. Because they are applied after pos and size, they take
            // precedence when both forms are given.
            if (XmlTools.GetIntAttribute(xmlWindow, "x", out v1) && XmlTools.GetIntAttribute(xmlWindow, "y", out v2))
                wnd.Position = new Vector2(v1, v2);
            if (XmlTools.GetIntAttribute(xmlWindow, "w", out v1) && XmlTools.GetIntAttribute(xmlWindow, "h", out v2))
                wnd.Size = new Vector2(v1, v2);

            // visible and enabled follow GetBoolAttribute, so any text other than 1 or true sets
            // them to false.
            if (XmlTools.GetBoolAttribute(xmlWindow, "visible", out b))
                wnd.IsVisible = b;
            if (XmlTools.GetBoolAttribute(xmlWindow, "enabled", out b))
                wnd.IsEnabled = b;
            // alpha accepts a comma as the decimal separator, so 0,5 reads as 0.5.
            if (XmlTools.GetFloatAttribute(xmlWindow, "alpha", out f))
                wnd.Alpha = f;
        }
    }
}
