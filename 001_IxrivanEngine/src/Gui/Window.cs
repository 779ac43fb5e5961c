/*
 * Forms a tree of UI windows, each mirrored by its own RenderNode2D placed under the parent's
 * node. Position is the top-left corner relative to the parent, while the render node sits at the
 * window center relative to the parent's center, so resizing a window moves both its own node and
 * its children's nodes. Visibility, enabled state and alpha combine with every ancestor, and
 * setters push notifications down the subtree. Child list order doubles as stacking order: depths
 * are renumbered lazily from dirty flags raised up the ancestor chain, and the last child wins hit
 * tests.
 */
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Render2D;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Ixrivan.Engine.Services.Render2D.Nodes;

namespace Ixrivan.Engine.Gui
{
	public class Window
	{
		public event WindowEventHandler Shown = delegate { };
		public event WindowEventHandler Hidden = delegate { };
		public event WindowEventHandler IsVisibleChanged = delegate { };

		public delegate void TouchEventHandler(Window sender, Touch touch);
		public delegate void GestureEvenHandler(Window sender, GestureEventArgs eventArgs);

		public event TouchEventHandler PreviewTouchEvent = delegate { };
		public event TouchEventHandler TouchEvent = delegate { };
		public event GestureEvenHandler PreviewGestureEvent = delegate { };
		public event GestureEvenHandler GestureEvent = delegate { };

		public delegate void WindowEventHandler(Window window);

		public Window() : this(String.Empty)
		{
		}

		/// <summary>
		/// The render node is made here, so subclass constructors can already attach sprites to it.
		/// </summary>
		public Window(string name)
		{
			Name = name;
			_windowRenderNode = new RenderNode2D();
			_windowRenderNode.Tag = this;
		}

		public string Name { get; set; }

		public IEnumerable<Window> Children
		{
			get { return _children; }
		}

		/// <summary>
		/// Reparenting removes the window from the old parent's list and appends it to the new one,
		/// so it lands on top. It then resyncs render node visibility and position, both of which
		/// depend on the parent.
		/// </summary>
		public Window Parent
		{
			get { return _parent.Target as Window; }
			set
			{
				Window oldParent = _parent.Target as Window;
				if (oldParent == value)
					return;

				if (oldParent != null)
				{
					oldParent._children.Remove(this);
					oldParent._InvalidateChildrenDepth();
				}

				_parent.Target = value;
				_windowRenderNode.Parent = value == null ? null : value.RenderNode;
				if (value != null)
				{
					value._children.Add(this);
					if (IsVisible)
						value._InvalidateChildrenDepth();
				}
				_windowRenderNode.IsVisible = IsVisible;
				_UpdateRenderNodePosition();
			}
		}

		/// <summary>
		/// Walks up through parents until it reaches a window that has none.
		/// </summary>
		public Window Root
		{
			get
			{
				if (Parent == null)
					return this;
				return Parent.Root;
			}
		}

		public RenderNode2D RenderNode
		{
			get { return _windowRenderNode; }
		}

		public float X
		{
			get { return _position.X; }
			set { Position = new Vector2(value, Y); }
		}

		public float Y
		{
			get { return _position.Y; }
			set { Position = new Vector2(X, value); }
		}

		/// <summary>
		/// Setting Right or Bottom keeps the size and moves the window: Right = 300 with Width 80
		/// gives X = 220.
		/// </summary>
		public float Right
		{
			get { return _position.X + _size.X; }
			set { SetPosition(value, _position.Y, WindowHAlign.Right, WindowVAlign.Top); }
		}

		public float Bottom
		{
			get { return _position.Y + _size.Y; }
			set { SetPosition(_position.X, value, WindowHAlign.Left, WindowVAlign.Bottom); }
		}

		public float CenterX
		{
			get { return _position.X + _size.X / 2; }
		}

		public float CenterY
		{
			get { return _position.Y + _size.Y / 2; }
		}

		public float Width
		{
			get { return _size.X; }
			set { Size = new Vector2(value, _size.Y); }
		}

		public float Height
		{
			get { return _size.Y; }
			set { Size = new Vector2(_size.X, value); }
		}

		public Vector2 Position
		{
			get { return _position; }
			set
			{
				if (_position == value)
					return;
				_position = value;
				_UpdateRenderNodePosition();
			}
		}

		public float RotationInDegrees
		{
			get { return RenderNode.RotationInDegrees; }
			set { RenderNode.RotationInDegrees = value; }
		}

		public void SetPosition(Vector2 position, WindowHAlign hAlign = WindowHAlign.Left, WindowVAlign vAlign = WindowVAlign.Top)
		{
			SetPosition(position.X, position.Y, hAlign, vAlign);
		}

		/// <summary>
		/// Converts an anchor point to the top-left corner; e.g. Width 80 with Center at x = 100
		/// gives X = 60. An alignment left out means the left or top edge, as in SetX and SetY.
		/// </summary>
		public void SetPosition(float x, float y, WindowHAlign hAlign = WindowHAlign.Left, WindowVAlign vAlign = WindowVAlign.Top)
		{
			if (hAlign == WindowHAlign.Center)
				x -= Width / 2;
			else if (hAlign == WindowHAlign.Right)
				x -= Width;

			if (vAlign == WindowVAlign.Center)
				y -= Height / 2;
			else if (vAlign == WindowVAlign.Bottom)
				y -= Height;

			Position = new Vector2(x, y);
		}

		public void SetX(float x, WindowHAlign hAlign)
		{
			SetPosition(x, Y, hAlign, WindowVAlign.Top);
		}

		public void SetY(float y, WindowVAlign vAlign = WindowVAlign.Top)
		{
			SetPosition(X, y, WindowHAlign.Left, vAlign);
		}

		/// <summary>
		/// A new size moves this render node, because its position is the window center. It also
		/// rebuilds the centered local bounds and moves every child node, since children are placed
		/// relative to this center. OnSizeChanged runs last.
		/// </summary>
		public Vector2 Size
		{
			get { return _size; }
			set
			{
				if (_size == value)
					return;

				_size = value;
				_UpdateRenderNodePosition();
				_windowRenderNode.LocalBounds = new BoundingBox2D(-_size.X / 2, -_size.Y / 2, _size.X / 2, _size.Y / 2);
				foreach (var child in _children)
					child._UpdateRenderNodePosition();
				OnSizeChanged();
			}
		}

		/// <summary>
		/// For a parent of size 200x100 and a child at (10, 10) sized 20x20, the node goes to
		/// (10,10) + (10,10) - (100,50) = (-80, -30); a root window uses its own center as is.
		/// </summary>
		void _UpdateRenderNodePosition()
		{
			Window parentWnd = _parent.Target as Window;
			if (parentWnd == null)
				_windowRenderNode.Position = _position + _size / 2.0f;
			else
				_windowRenderNode.Position = _position + _size / 2.0f - parentWnd._size / 2.0f;
		}

		protected virtual void OnSizeChanged()
		{
		}

		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
				OnColorChanged();
			}
		}

		/// <summary>
		/// Reads true only when this window and all its ancestors have the flag set.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				if (!_isVisible)
					return false;
				Window parentWnd = _parent.Target as Window;
				return parentWnd == null || parentWnd.IsVisible;
			}

			// Changing the own flag notifies the whole subtree. Making a window visible marks the
			// parent's depths for renumbering, since hidden children take no depth.
			set
			{
				if (_isVisible == value)
					return;

				_isVisible = value;
				PropagateIsVisibleChanged();
				if (value)
				{
					Window parentWnd = _parent.Target as Window;
					if (parentWnd != null)
						parentWnd._InvalidateChildrenDepth();
				}
			}
		}

		public bool IsMultiTouchEnabled
		{
			get
			{
				return _isMultiTouchEnabled;
			}

			set
			{
				_isMultiTouchEnabled = value;
			}
		}

		/// <summary>
		/// Runs for every descendant, even those whose own flag is false, and syncs each render
		/// node to its effective visibility.
		/// </summary>
		void PropagateIsVisibleChanged()
		{
			OnIsVisibleChanged();
			_windowRenderNode.IsVisible = IsVisible;
			foreach (var child in _children)
				child.PropagateIsVisibleChanged();
		}

		protected virtual void OnIsVisibleChanged()
		{
			IsVisibleChanged.Invoke(this);
		}

		/// <summary>
		/// Like visibility, the effective value needs every ancestor enabled, and a change runs
		/// OnIsEnabledChanged down the whole subtree.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				if (!_isEnabled)
					return false;
				Window parentWnd = _parent.Target as Window;
				return parentWnd == null || parentWnd.IsEnabled;
			}

			set
			{
				if (_isEnabled == value)
					return;

				_isEnabled = value;
				PropagateIsEnabledChanged();
			}
		}

		void PropagateIsEnabledChanged()
		{
			OnIsEnabledChanged();
			foreach (var child in _children)
				child.PropagateIsEnabledChanged();
		}

		protected virtual void OnIsEnabledChanged()
		{
		}

		/// <summary>
		/// Clamped to 0..1, so 1.5 becomes 1.
		/// </summary>
		public float Alpha
		{
			get
			{
				return _alpha;
			}
			set
			{
				_alpha = MathHelper.Clamp(value, 0, 1);
				OnAlphaChanged();
				foreach (var child in _children)
					child.OnAlphaChanged();
			}
		}

		public virtual float Scale
		{
			get { return RenderNode.Scale; }
			set { RenderNode.Scale = value; }
		}

		protected virtual void OnAlphaChanged()
		{
			foreach (var child in _children)
				child.OnAlphaChanged();
		}

		protected virtual void OnColorChanged()
		{
		}

		/// <summary>
		/// Multiplied through all ancestors: 0.5 under a parent at 0.5 gives 0.25.
		/// </summary>
		public float EffectiveAlpha
		{
			get
			{
				if (Parent == null)
					return _alpha;
				return Parent.EffectiveAlpha * _alpha;
			}
		}

		public object Tag { get; set; }

		public Window this[string name]
		{
			get { return FindChild(name); }
		}

		/// <summary>
		/// Same as setting child.Parent, so the child goes to the end of the list.
		/// </summary>
		public void AddChild(Window child)
		{
			child.Parent = this;
		}

		public bool IsParentOf(Window child)
		{
			return _children.Contains(child);
		}

		/// <summary>
		/// Depth-first search through all descendants.
		/// </summary>
		public bool IsAncestorOf(Window deepChild)
		{
			if (IsParentOf(deepChild))
				return true;
			return _children.Any(child => child.IsAncestorOf(deepChild));
		}

		/// <summary>
		/// Index 0 is the back of the stack; depths are invalidated only for a visible window,
		/// because hidden ones take none.
		/// </summary>
		public void SendToBack()
		{
			if (Parent == null)
				return;
			Parent._children.Remove(this);
			Parent._children.Insert(0, this);

			if (IsVisible)
				Parent._InvalidateChildrenDepth();
		}

		public void BringToFront()
		{
			if (Parent == null)
				return;
			Parent._children.Remove(this);
			Parent._children.Add(this);

			if (IsVisible)
				Parent._InvalidateChildrenDepth();
		}

		/// <summary>
		/// Becomes visible, then comes to the front, then raises Shown on itself and on every
		/// visible descendant before notifying the navigation system.
		/// </summary>
		public virtual void Show()
		{
			IsVisible = true;
			BringToFront();
			Shown(this);
			_RaiseChildrensShown();
			GE.UiSystem.NavigationSystem.OnWindowShown(this);
		}

		private void _RaiseChildrensShown()
		{
			foreach (var child in Children)
			{
				if (child.IsVisible)
				{
					child.Shown.Invoke(child);
					child._RaiseChildrensShown();
				}
			}
		}

		/// <summary>
		/// Goes to the back while still visible, so the parent's depths are invalidated before the
		/// window is hidden.
		/// </summary>
		public virtual void Hide()
		{
			SendToBack();
			IsVisible = false;
			Hidden(this);
			GE.UiSystem.NavigationSystem.OnWindowHidden(this);
		}

		private void _RaiseChildrensHidden()
		{
			foreach (var child in Children)
			{
				if (child.IsVisible)
				{
					child.Hidden.Invoke(child);
					child._RaiseChildrensHidden();
				}
			}
		}

		/// <summary>
		/// Writes _position directly and updates the node itself; a parent 200 wide with a child 50
		/// wide gives X = 75.
		/// </summary>
		public void PlaceInCenterOfParent()
		{
			if (Parent == null)
				return;
			_position.X = (Parent._size.X - _size.X) / 2;
			_position.Y = (Parent._size.Y - _size.Y) / 2;
			_UpdateRenderNodePosition();
		}

		/// <summary>
		/// Subtracts the positions of this window and each ancestor, giving a point relative to
		/// this window's top-left corner; render node rotation and scale play no part.
		/// GetWorldPoint adds the same positions back.
		/// </summary>
		public Vector2 GetLocalPoint(Vector2 worldPoint)
		{
			var wnd = this;
			var result = worldPoint;
			while (wnd != null)
			{
				result.X -= wnd.Position.X;
				result.Y -= wnd.Position.Y;
				wnd = wnd.Parent;
			}
			return result;
		}

		public Vector2 GetWorldPoint(Vector2 localPoint)
		{
			var wnd = this;
			var result = localPoint;
			while (wnd != null)
			{
				result.X += wnd.Position.X;
				result.Y += wnd.Position.Y;
				wnd = wnd.Parent;
			}
			return result;
		}

		/// <summary>
		/// LastOrDefault picks the last matching child, the one on top of the stack.
		/// </summary>
		public Window GetChildAtLocation(Vector2 location)
		{
			return _children.LastOrDefault(child => child.HitTest(location));
		}

		public Window GetVisibleChildAtLocation(Vector2 location)
		{
			return _children.LastOrDefault(child => child.HitTest(location) && child.IsVisible);
		}

		/// <summary>
		/// The range is half-open, so x equal to Width is outside.
		/// </summary>
		public bool HitTest(Vector2 worldLocation)
		{
			var pt = GetLocalPoint(worldLocation);
			return pt.X >= 0 && pt.X < Width && pt.Y >= 0 && pt.Y < Height;
		}

		protected internal virtual void OnPreviewTouchEvent(Touch touch)
		{
			PreviewTouchEvent.Invoke(this, touch);
		}

		protected internal virtual void OnTouchEvent(Touch touch)
		{
			TouchEvent.Invoke(this, touch);
		}

		protected internal virtual void OnPreviewGestureEvent(GestureEventArgs gestureEventArgs)
		{
			PreviewGestureEvent.Invoke(this, gestureEventArgs);
		}

		protected internal virtual void OnGestureEvent(GestureEventArgs gestureEventArgs)
		{
			GestureEvent.Invoke(this, gestureEventArgs);
		}

		/// <summary>
		/// Only the capturing window reacts. Handlers see the touch as Released, after which its
		/// old state is restored and the capture cleared, so a release forced during a move leaves
		/// the touch in the Moved state.
		/// </summary>
		public virtual void ReleaseTouch(Touch touch, bool inside)
		{
			if (touch.CaptureSource != this)
				return;
			var oldState = touch.State;
			touch.State = TouchState.Released;
			TouchEvent(this, touch);
			touch.State = oldState;
			touch.CaptureSource = null;
		}

		/// <summary>
		/// Checks the direct children first, then searches each child's subtree in order, returning
		/// null when nothing matches.
		/// </summary>
		public Window FindChild(string name)
		{
			var result = _children.FirstOrDefault(c => c.Name == name);
			if (result != null)
				return result;
			return _children.Select(childWnd => childWnd.FindChild(name)).FirstOrDefault(child2 => child2 != null);
		}

		/// <summary>
		/// Trace.Assert reports a missing child or one of another type, and the result can still be
		/// null.
		/// </summary>
		public T FindChild<T>(string name) where T : class
		{
			T result = FindChild(name) as T;
			Trace.Assert(result != null, String.Format("Child {0} {1} not found in window {2}", typeof(T), name, Name));
			return result;
		}

		/// <summary>
		/// Children are cloned recursively and reattached in list order, which keeps the stacking
		/// order.
		/// </summary>
		public Window Clone()
		{
			var result = CreateCopy();
			CloneParamsTo(result);
			foreach (var child in _children)
			{
				var newChildWnd = child.Clone();
				newChildWnd.Parent = result;
			}
			return result;
		}

		protected virtual Window CreateCopy()
		{
			return new Window();
		}

		/// <summary>
		/// Fields are copied directly, bypassing setter notifications. Size is the exception: it
		/// goes through the property after _position is set, so the render node gets its position
		/// and bounds.
		/// </summary>
		protected virtual void CloneParamsTo(Window clone)
		{
			clone.Name = Name;
			clone._alpha = _alpha;
			clone._isEnabled = _isEnabled;
			clone._isVisible = _isVisible;
			clone._position = _position;
			clone.Size = _size;
			clone._color = _color;
			clone.Tag = Tag;
		}

		protected readonly List<Window> _children = new List<Window>();

		/// <summary>
		/// Marks this window and every ancestor, because each ancestor's depth sum includes this
		/// subtree.
		/// </summary>
		void _InvalidateChildrenDepth()
		{
			_needReassignDepth = _childrenDepthSumDirty = true;
			for (Window root = Parent; root != null; root = root.Parent)
				root._InvalidateChildrenDepth();
		}

		protected float _childrenDepthSum;
		protected bool _childrenDepthSumDirty = true;
		protected bool _needReassignDepth = true;

		/// <summary>
		/// Gives the number of depth slots this subtree needs: one per visible child plus that
		/// child's own sum, cached until invalidated. Two visible children, the first with three
		/// visible children of its own, give 1 + 3 + 1 = 5.
		/// </summary>
		internal float ChildrenDepthSum
		{
			get
			{
				if (_childrenDepthSumDirty)
				{
					_childrenDepthSum = 0;
					foreach (var child in _children)
					{
						if (!child.IsVisible)
							continue;
						++_childrenDepthSum;
						_childrenDepthSum += child.ChildrenDepthSum;
					}
					_childrenDepthSumDirty = false;
				}
				return _childrenDepthSum;
			}
		}

		/// <summary>
		/// Sets this node's depth. When the flag is set, it then numbers the visible children in
		/// list order and leaves a gap for each child's subtree: child A with sum 2 followed by
		/// child B get 1 and 4.
		/// </summary>
		internal void AssignDepth(float depth)
		{
			_windowRenderNode.Depth = depth;
			if (_needReassignDepth)
			{
				float curDepth = 0;
				foreach (var child in _children)
				{
					if (!child.IsVisible)
						continue;
					++curDepth;
					child.AssignDepth(curDepth);
					curDepth += child.ChildrenDepthSum;
				}
				_needReassignDepth = false;
			}
		}

		/// <summary>
		/// Iterates over a copy, because detaching each child removes it from _children.
		/// </summary>
		public void ClearChildren()
		{
			foreach (Window child in new List<Window>(_children))
				child.Parent = null;
		}

		public void AddRenderNode(RenderNode2D node)
		{
			node.Parent = _windowRenderNode;
		}

		/// <summary>
		/// The depth is set before the node is attached.
		/// </summary>
		public void AddRenderNode(RenderNode2D node, float depth)
		{
			node.Depth = depth;
			node.Parent = _windowRenderNode;
		}

		public void RunAnimationAction(AnimationAction action)
		{
			action.StartWithTarget(this);
		}

		public override string ToString()
		{
			return String.Format("{0} Name:'{1}' Size:{2}", GetType().Name, Name, Size);
		}

		/// <summary>
		/// The border sprite takes the current Size and does not follow later size changes.
		/// </summary>
		public void SetBorder(int lineThickness)
		{
			var sprite = new Services.Render2D.Nodes.ColorSprite(Color.White, lineThickness);
			sprite.Parent = RenderNode;
			sprite.Size = Size;
		}

		private Vector2 _position;
		private Vector2 _size;
		private readonly RenderNode2D _windowRenderNode;
		private bool _isMultiTouchEnabled;
		private float _alpha = 1f;
		private Color _color = Color.White;
		private bool _isEnabled = true;
		private bool _isVisible = true;
		/// <summary>
		/// Held weakly, so a child does not keep its parent alive; children themselves are held
		/// strongly in _children.
		/// </summary>
		private WeakReference _parent = new WeakReference(null);
	}
}
