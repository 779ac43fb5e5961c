/*
 * Turns an XML animation description into engine animation objects. The path overload reads the
 * document through the title container and passes its root to the element overload, which hands
 * each child element to LoadAnim. LoadAnim reads the shared attributes (name, type, duration and
 * loop). For keyframeanimation elements it calls CreateKeyFrameAnimation, which picks a generic
 * KeyFrameAnimation from the type attribute and builds its keys with the matching Create...Keys
 * and Create...Key pair. Every stage returns null for names it does not recognise, and the
 * list-building stages filter those nulls out, so unsupported elements are skipped rather than
 * reported.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using System;
using Ixrivan.Engine.Animation;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Ixrivan.Engine.Tools
{
    /// <summary>
    /// Loads animations from XML. 
    /// </summary>
    public static class AnimationXmlLoader
    {
        /// <summary>
        /// Loads an XML file an returns all animations contained. 
        /// </summary>
        /// <param name="pathToXml"></param>
        /// <returns></returns>
        public static IEnumerable<AnimationBase> Load(string pathToXml)
        {
            // The stream can be closed straight after parsing because XDocument.Load reads the
            // whole tree into memory.
            Stream xmlStream = TitleContainer.OpenStream(pathToXml);
            XDocument xmlDoc = XDocument.Load(xmlStream);
            xmlStream.Close();
            // A document without a root yields null rather than an empty sequence, so callers need
            // a null check.
            if (xmlDoc.Root == null) return null;
            return Load(xmlDoc.Root);
        }

        /// <summary>
        /// Loads a peace of XML an returns all animations contained.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static IEnumerable<AnimationBase> Load(XElement xml)
        {
            // Only direct children of the given element are read, one animation per child, and
            // children that LoadAnim rejects are dropped. ToList runs the whole parse now rather
            // than each time the result is enumerated.
            return xml.Elements().Select(animXml => new { animXml = animXml, anim = LoadAnim(animXml) }).Where(a => a.anim != null).Select(a => a.anim).ToList();
        }

        /// <summary>
        /// Builds one animation from its element: the element name chooses the animation kind, the
        /// type attribute the value type, and the loop attribute the playback mode.
        /// </summary>
        static AnimationBase LoadAnim(XElement animXml)
        {
            string animationType;
            string name;
            string valueType;
            string animationLoop;
            // Forward is the fallback, so a loop value the switch below does not list, such as
            // "yes", plays forward.
            AnimationType loopType = AnimationType.Forward;

            // Names are lowercased here and in every switch below, so KeyFrameAnimation and
            // KEYFRAMEANIMATION both match.
            valueType = animXml.Name.LocalName.ToLowerInvariant();
            XmlTools.GetStringAttribute(animXml, "type", out animationType);
            XmlTools.GetStringAttribute(animXml, "name", out name);

            TimeSpan duration;
            XmlTools.GetTimeSpanAttribute(animXml, "duration", out duration);

            XmlTools.GetStringAttribute(animXml, "loop", out animationLoop);

            // Example: loop="PingPong" lowercases to pingpong and selects PingPong, and
            // loop="TRUE" becomes true and selects Looped.
            switch (animationLoop.ToLowerInvariant())
            {
                case "false": case "0":
                    loopType = AnimationType.Forward;
                    break;

                case "1": case "true": case "loop":
                    loopType = AnimationType.Looped;
                    break;

                case "pingpong":
                    loopType = AnimationType.PingPong;
                    break;
            }

            AnimationBase anim = null;
            // Only keyframeanimation elements produce an animation. Any other element name leaves
            // anim null, so Load skips it.
            if (valueType == "keyframeanimation")
            {
                var keys = animXml.Elements();
                anim = CreateKeyFrameAnimation(keys, name, animationType, duration, loopType);
            }
            return anim;
        }

        /// <summary>
        /// The parameter named valueType receives the XML type attribute, and animationType
        /// receives the loop mode computed in LoadAnim. Example: type="vec2" with loop="pingpong"
        /// builds a KeyFrameAnimation&lt;Vector2&gt; in PingPong mode.
        /// </summary>
        static AnimationBase CreateKeyFrameAnimation(IEnumerable<XElement> keys, string name, string valueType, TimeSpan duration, AnimationType animationType)
        {
            switch (valueType.ToLowerInvariant())
            {
                case "int":
                    return new KeyFrameAnimation<Int32>(name, duration, CreateIntKeys(keys), animationType);

                case "float":
                    return new KeyFrameAnimation<Single>(name, duration, CreateFloatKeys(keys), animationType);

                case "bool":
                    return new KeyFrameAnimation<Boolean>(name, duration, CreateBoolKeys(keys), animationType);

                case "string": case "text":
                    return new KeyFrameAnimation<String>(name, duration, CreateStringKeys(keys), animationType);

                case "vector2": case "vec2": case "2d":
                    return new KeyFrameAnimation<Vector2>(name, duration, CreateVector2Keys(keys), animationType);

                case "vector3": case "vec3": case "3d":
                    return new KeyFrameAnimation<Vector3>(name, duration, CreateVector3Keys(keys), animationType);
            }

            // An unlisted type, such as "double", returns null, so the whole animation element is
            // skipped.
            return null;
        }

        static IEnumerable<KeyFrame<Int32>> CreateIntKeys(IEnumerable<XElement> keys)
        {
            // Each child of the animation element becomes at most one key, in document order.
            // Elements whose name CreateIntKey does not recognise come back null and are left out.
            return keys.Select(xmlKey => new { xmlKey = xmlKey, intKey = CreateIntKey(xmlKey) }).Where(a => a.intKey != null).Select(a => a.intKey).ToList();
        }

        /// <summary>
        /// Each key reads a value attribute and a time attribute, and the time string is parsed by
        /// KeyTime.FromString. The element name decides between linear and discrete keys.
        /// </summary>
        static KeyFrame<Int32> CreateIntKey(XElement xmlKey)
        {
            int value = 0;
            XmlTools.GetIntAttribute(xmlKey, "value", out value);

            string time;
            XmlTools.GetStringAttribute(xmlKey, "time", out time);

            switch (xmlKey.Name.LocalName.ToLowerInvariant())
            {
                case "linearkey": case "linear":
                    return new IntLinearKeyFrame(value, KeyTime.FromString(time));

                case "discretekey": case "discrete":
                    return new IntDiscreteKeyFrame(value, KeyTime.FromString(time));
            }

            return null;
        }

        static IEnumerable<KeyFrame<Single>> CreateFloatKeys(IEnumerable<XElement> keys)
        {
            return keys.Select(xmlKey => new { xmlKey = xmlKey, key = CreateFloatKey(xmlKey) }).Where(a => a.key != null).Select(a => a.key).ToList();
        }

        static KeyFrame<Single> CreateFloatKey(XElement xmlKey)
        {
            float value = 0.0f;
            XmlTools.GetFloatAttribute(xmlKey, "value", out value);

            string time;
            XmlTools.GetStringAttribute(xmlKey, "time", out time);

            switch (xmlKey.Name.LocalName.ToLowerInvariant())
            {
                case "linearkey": case "linear":
                    // Float and Vector2 linear keys pass InterpolationType.Linear explicitly,
                    // while the int and Vector3 linear constructors take no such argument.
                    return new FloatLinearKeyFrame(value, KeyTime.FromString(time), InterpolationType.Linear);

                case "discretekey": case "discrete":
                    return new FloatDiscreteKeyFrame(value, KeyTime.FromString(time));
            }

            return null;
        }

        static IEnumerable<KeyFrame<bool>> CreateBoolKeys(IEnumerable<XElement> keys)
        {
            return keys.Select(xmlKey => new { xmlKey = xmlKey, key = CreateBoolKey(xmlKey) }).Where(a => a.key != null).Select(a => a.key).ToList();
        }

        static KeyFrame<bool> CreateBoolKey(XElement xmlKey)
        {
            bool value = false;
            XmlTools.GetBoolAttribute(xmlKey, "value", out value);

            string time;
            XmlTools.GetStringAttribute(xmlKey, "time", out time);

            // Bool keys have only a discrete form, so a linear key inside a bool animation returns
            // null and is dropped without error.
            switch (xmlKey.Name.LocalName.ToLowerInvariant())
            {
                case "discretekey": case "discrete":
                    return new BoolDiscreteKeyFrame(value, KeyTime.FromString(time));
            }

            return null;
        }

        static IEnumerable<KeyFrame<String>> CreateStringKeys(IEnumerable<XElement> keys)
        {
            return keys.Select(xmlKey => new { xmlKey = xmlKey, key = CreateStringKey(xmlKey) }).Where(a => a.key != null).Select(a => a.key).ToList();
        }

        static KeyFrame<String> CreateStringKey(XElement xmlKey)
        {
            string value;
            XmlTools.GetStringAttribute(xmlKey, "value", out value);

            string time;
            XmlTools.GetStringAttribute(xmlKey, "time", out time);

            // Strings are likewise discrete only, so linear string keys are dropped.
            switch (xmlKey.Name.LocalName.ToLowerInvariant())
            {
                case "discretekey": case "discrete":
                    return new StringDiscreteKeyFrame(value, KeyTime.FromString(time));
            }

            return null;
        }

        static IEnumerable<KeyFrame<Vector2>> CreateVector2Keys(IEnumerable<XElement> keys)
        {
            // Example: children Linear, Discrete and an unknown Bezier give a two-key list without
            // the Bezier element.
            return keys.Select(xmlKey => new { xmlKey = xmlKey, vec2Key = CreateVector2Key(xmlKey) }).Where(a => a.vec2Key != null).Select(a => a.vec2Key).ToList();
        }

        static KeyFrame<Vector2> CreateVector2Key(XElement xmlKey)
        {
            Vector2 value;
            XmlTools.GetVector2Attribute(xmlKey, "value", out value);

            string time;
            XmlTools.GetStringAttribute(xmlKey, "time", out time);

            switch (xmlKey.Name.LocalName.ToLowerInvariant())
            {
                case "linearkey": case "linear":
                    return new Vector2LinearKeyFrame(value, KeyTime.FromString(time), InterpolationType.Linear);

                case "discretekey": case "discrete":
                    return new Vector2DiscreteKeyFrame(value, KeyTime.FromString(time));
            }

            return null;
        }

        static IEnumerable<KeyFrame<Vector3>> CreateVector3Keys(IEnumerable<XElement> keys)
        {
            return keys.Select(xmlKey => new { xmlKey = xmlKey, vec3Key = CreateVector3Key(xmlKey) }).Where(a => a.vec3Key != null).Select(a => a.vec3Key).ToList();
        }

        static KeyFrame<Vector3> CreateVector3Key(XElement xmlKey)
        {
            Vector3 value;
            XmlTools.GetVector3Attribute(xmlKey, "value", out value);

            string time;
            XmlTools.GetStringAttribute(xmlKey, "time", out time);

            switch (xmlKey.Name.LocalName.ToLowerInvariant())
            {
                case "linearkey": case "linear":
                    return new Vector3LinearKeyFrame(value, KeyTime.FromString(time));

                case "discretekey": case "discrete":
                    return new Vector3DiscreteKeyFrame(value, KeyTime.FromString(time));
            }

            return null;
        }
    }
}
