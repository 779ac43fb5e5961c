/*
 * Represents a node of a 2D scene tree that keeps a local position, rotation, scale and depth and
 * derives its world matrix, world bounds and world depth from its parent chain. Setters only raise
 * dirty flags on the node and its descendants. The matrices are rebuilt lazily on the next read of
 * a world property, and that read first pulls the parent's world matrix. World depth is the
 * exception: it is pushed eagerly down to visible children. Subclasses size their local bounds
 * through UpdateBounding and UpdateBoundingBase, draw in Render, and align images with the render
 * origin helpers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Geometry;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;

namespace Ixrivan.Engine.Services.Render2D
{
    public class RenderNode2D
    {
        #region Children

        /// <summary>
        /// The Parent setter fills and empties this list and keeps _parent in step with it; adding
        /// to Children directly leaves the child's Parent unset and skips the depth and matrix
        /// updates.
        /// </summary>
        private readonly List<RenderNode2D> _children = new List<RenderNode2D>();
        public List<RenderNode2D> Children { get { return _children; } }

        #endregion Children

        #region BoundingRect

        // in parent coordinate system. without rotation :(
        private BoundingBox2D _localBoundingBox;

        /// <summary>
        /// The local box transformed by the world matrix, reused while _worldBoundsDirty is false.
        /// </summary>
        private BoundingBox2D _worldBoundingBox;
        private bool _worldBoundsDirty = true;

        /// <summary>
        /// Union of this node's world bounds with the node bounds of its visible children; it is
        /// only built when children node bounds are calculated.
        /// </summary>
        private BoundingBox2D _nodeBoundingBox;
        private bool _nodeBoundsDirty = true;

        /// <summary>
        /// Shared by every node; while it is false, NodeBounds is just WorldBounds and parents are
        /// never told that a child's bounds changed.
        /// </summary>
        private static readonly bool _calculateChildrenNodeBounds = false;

        /// <summary>
        /// Subclasses override this to recompute LocalBounds, usually through UpdateBoundingBase
        /// with their own size; SetAlignment calls it after the alignment changes.
        /// </summary>
        protected virtual void UpdateBounding() { }

        #endregion BoundingRect

        #region ctors
        public RenderNode2D()
        {
        }

        public RenderNode2D(BoundingBox2D localBounds)
        {
            LocalBounds = localBounds;
        }
        #endregion ctors

        #region Tags
        /// <summary>
        /// Held weakly so the tag does not keep its object alive; after that object is collected,
        /// Tag reads null.
        /// </summary>
        private WeakReference _tag = new WeakReference(null);

        public object Tag
        {
            get
            {
                var target = _tag.Target;
                return ReferenceEquals(target, null) ? null : target;
            }
            set
            {
                _tag.Target = value;
            }
        }
        #endregion Tags
        #region Visible

        private bool _isVisible = true;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Returning on an unchanged value avoids invalidating the parent and re-walking
                // depths for nothing.
                if (_isVisible == value) return;
                _isVisible = value;
                if (_parent != null)
                {
                    if (_parent.CalculateChildrenNodeBounds)
                        _parent._InvalidateNodeBounds(true);
                    // _RecalcWorldDepth skips hidden children, so a node that becomes visible has
                    // to pull its world depth from the parent itself.
                    if (value)
                        _RecalcWorldDepth(_parent.WorldDepth);
                }
            }
        }

        /// <summary>
        /// When set, the node and its children are drawn only while the node's bounds overlap
        /// the rectangle of the window it is placed in (the nearest ancestor node that belongs to
        /// a Window); outside it they are culled as if they were off camera.
        /// </summary>
        public bool IsVisibleInParentWindowRect { get; set; }

        #endregion Visible

        #region Id
        public string Name { get; set; }

        public override string ToString()
        {
            return base.ToString() + " " + Name;
        }

        #endregion Id

        public bool IsRenderable { get; protected set; }

        internal bool IsCustomRendered { get; set; }

        #region Bounds

        /// <summary>
        /// Setting new bounds marks the world bounds dirty but not the world matrix, so the next
        /// read only re-transforms the box.
        /// </summary>
        public BoundingBox2D LocalBounds
        {
            get { return _localBoundingBox; }
            set
            {
                _localBoundingBox = value;
                _InvalidateWorldBounds(true);
            }
        }

        public BoundingBox2D WorldBounds
        {
            get
            {
                // Rebuilds the world matrix if needed, then transforms the local box; for example,
                // local bounds (-50,-50,50,50) with scale 2 at position (10,0) and no parent give
                // (-90,-100,110,100).
                if (_worldBoundsDirty)
                {
                    RecalcWorldParameters();
                    _worldBoundingBox = _localBoundingBox.Transform(ref _worldMatrix);
                    _worldBoundsDirty = false;
                }
                return _worldBoundingBox;
            }
        }

        public bool CalculateChildrenNodeBounds { get { return _calculateChildrenNodeBounds; } }

        public BoundingBox2D NodeBounds
        {
            get
            {
                // With the static flag false, this branch always returns here, and the union below
                // is not reached.
                if (!_calculateChildrenNodeBounds)
                    return WorldBounds;

                if (_nodeBoundsDirty)
                {
                    _nodeBoundingBox = WorldBounds;
                    for (int i = 0; i < _children.Count; i++)
                    {
                        var child = _children[i];
                        if (child.IsVisible)
                            _nodeBoundingBox = _nodeBoundingBox.Union(child.NodeBounds);
                    }
                    _nodeBoundsDirty = false;
                }

                return _nodeBoundingBox;
            }
        }
        #endregion Bounds

        #region Position

        private Vector2 _position;

        public Vector2 Position
        {
            get { return _position; }
            set
            {
                // Unchanged positions do not dirty the subtree, which matters because every
                // invalidation walks all descendants.
                if (_position == value) return;
                _position = value;
                _positionChanged = true;
                _InvalidateWorldMatrix(true, true);
            }
        }

        public float X
        {
            get { return _position.X; }
            set
            {
                // Going through Position keeps the same equality check and dirty flags as a direct
                // Position assignment.
                Position = new Vector2(value, Y);
            }
        }

        public float Y
        {
            get { return _position.Y; }
            set
            {
                Position = new Vector2(X, value);
            }
        }

        /// <summary>
        /// Measured from world bounds, so ancestors' scale, and the world transform applied to the
        /// local box, are included.
        /// </summary>
        public virtual float Width { get { return WorldBounds.Width; } }

        public virtual float Height { get { return WorldBounds.Height; } }

        private HorizontalAlignment _hAlign = HorizontalAlignment.Center;

        private VerticalAlignment _vAlign = VerticalAlignment.Center;

        public void SetAlignment(HorizontalAlignment hAlign, VerticalAlignment vAlign)
        {
            // UpdateBounding is only called when the alignment actually changes.
            if (_hAlign == hAlign && _vAlign == vAlign)
                return;
            _hAlign = hAlign;
            _vAlign = vAlign;
            UpdateBounding();
        }

        /// <summary>
        /// Without alignment arguments the point is the node's top-left corner, as in Window.
        /// </summary>
        public void SetPosition(float x, float y, HorizontalAlignment hAlign = HorizontalAlignment.Left, VerticalAlignment vAlign = VerticalAlignment.Top)
        {
            // Position is set first; if the alignment already equals the arguments, the local
            // bounds are left as they were.
            Position = new Vector2(x, y);
            SetAlignment(hAlign, vAlign);
        }

        #endregion Position

        #region Rotation

        private float _rotation;

        public float Rotation
        {
            get { return _rotation; }
            set
            {
                if (_rotation == value) return;
                _rotation = value;
                _rotationChanged = true;
                _InvalidateWorldMatrix(true, true);
            }
        }

        public float RotationInDegrees
        {
            get { return MathHelper.ToDegrees(_rotation); }
            set
            {
                Rotation = MathHelper.ToRadians(value);
            }
        }

        #endregion Rotation

        #region Scale

        private Vector2 _scale = Vector2.One;

        public float Scale
        {
            // Only the X component is returned, so a node scaled unevenly through SetScale reports
            // its horizontal scale here.
            get { return _scale.X; }
            set { SetScale(value, value); }
        }

        public Vector2 GetScale()
        {
            return _scale;
        }

        public virtual void SetScale(float scaleX, float scaleY)
        {
            // Unlike Position and Rotation, this has no equality check, so every call dirties the
            // whole subtree.
            _scale = new Vector2(scaleX, scaleY);
            _scaleChanged = true;
            _InvalidateWorldMatrix(true, true);
        }


        #endregion Scale

        #region Depth
        private float _depth;

        public float Depth
        {
            get { return _depth; }
            set
            {
                if (_depth == value) return;
                _depth = value;
                // World depth is pushed down only when there is a parent and the node is visible;
                // a root node's WorldDepth is not changed by this setter.
                if (_parent != null && IsVisible)
                    _RecalcWorldDepth(_parent.WorldDepth);
            }
        }
        #endregion Depth

        #region Local transformation

        protected Matrix _localMatrix = Matrix.Identity;

        /// <summary>
        /// Per-component matrices are cached so that a change to one component rebuilds only that
        /// matrix.
        /// </summary>
        protected Matrix _cachedTranslation = Matrix.Identity;
        protected Matrix _cachedRotation = Matrix.Identity;
        protected Matrix _cachedScale = Matrix.Identity;

        protected bool _positionChanged;
        protected bool _rotationChanged;
        protected bool _scaleChanged;

        public Matrix LocalMatrix
        {
            get
            {
                RebuildLocalMatrix();
                return _localMatrix;
            }
        }

        public bool IsLocalMatrixNew
        {
            get { return (_positionChanged || _rotationChanged || _scaleChanged); }
        }

        protected virtual void RebuildLocalMatrix()
        {
            // Nothing to do while none of the three change flags is set; the cached _localMatrix
            // is still current.
            if (!IsLocalMatrixNew) return;

            if (_positionChanged)
            {
                _cachedTranslation = Matrix.CreateTranslation(_position.X, _position.Y, 0);
                _positionChanged = false;
            }

            if (_rotationChanged)
            {
                _cachedRotation = Matrix.CreateRotationZ(_rotation);
                _rotationChanged = false;
            }

            if (_scaleChanged)
            {
                _cachedScale = Matrix.CreateScale(_scale.X, _scale.Y, 1);
                _scaleChanged = false;
            }

            // In XNA's row-vector convention, scale × rotation × translation means a point is
            // scaled, then rotated, then moved: with scale 2, rotation 0 and position (5,0), the
            // point (1,0) maps to (7,0).
            Matrix.Multiply(ref _cachedScale, ref _cachedRotation, out _localMatrix);
            Matrix.Multiply(ref _localMatrix, ref _cachedTranslation, out _localMatrix);
        }

        #endregion Local transformation

        #region World

        private Matrix _worldMatrix = Matrix.Identity;
        private bool _isWorldMatrixNew = true;

        private Vector2 _worldPosition;
        private float _worldRotation;
        private Vector2 _worldScale;
        /// <summary>
        /// Unlike the other world values, this is not derived lazily; _RecalcWorldDepth writes it
        /// as soon as a depth, visibility or parent changes.
        /// </summary>
        private float _worldDepth;

        public Vector2 WorldPosition
        {
            get
            {
                if (_worldBoundsDirty)
                    RecalcWorldParameters();
                return _worldPosition;
            }
        }

        public float WorldRotation
        {
            get
            {
                if (_worldBoundsDirty)
                    RecalcWorldParameters();
                return _worldRotation;
            }
        }

        public Vector2 WorldScale
        {
            get
            {
                if (_worldBoundsDirty)
                    RecalcWorldParameters();
                return _worldScale;
            }
        }
        public float WorldDepth
        {
            get
            {
                // Returns the stored value without any recalculation.
                return _worldDepth;
            }
        }

        public Matrix WorldMatrix
        {
            get
            {
                if (_worldBoundsDirty)
                    RecalcWorldParameters();
                return _worldMatrix;
            }
        }

        private Matrix _inverseWorldMatrix = Matrix.Identity;
        private bool _inverseWorldMatrixDirty = true;

        public Matrix InverseWorldMatrix
        {
            get
            {
                // The inverse depends on the world matrix, so that is refreshed first; the inverse
                // is then computed once and cached until the next invalidation.
                if (_worldBoundsDirty)
                    RecalcWorldParameters();
                if (_inverseWorldMatrixDirty)
                {
                    Matrix.Invert(ref _worldMatrix, out _inverseWorldMatrix);
                    _inverseWorldMatrixDirty = false;
                }
                return _inverseWorldMatrix;
            }
        }


        protected bool IsWorldMatrixNew { get { return _isWorldMatrixNew; } }

        protected void UpdateBoundingBase(float width, float height)
        {
            // A zero-by-zero size yields an empty box instead of a degenerate one at the origin.
            if (width == 0 && height == 0)
            {
                LocalBounds = BoundingBox2D.Empty;
                return;
            }

            float x;
            // Alignment places the node's position inside its box: for width 100, Left gives x
            // 0..100, Center gives -50..50, and any other alignment gives -100..0. The same rule
            // applies vertically.
            switch (_hAlign)
            {
                case HorizontalAlignment.Left:
                    x = 0;
                    break;
                case HorizontalAlignment.Center:
                    x = - width/2.0f;
                    break;
                default:
                    x = - width;
                    break;
            }
            float y;
            switch (_vAlign)
            {
                case VerticalAlignment.Top:
                    y = 0;
                    break;
                case VerticalAlignment.Center:
                    y = -height/2;
                    break;
                default:
                    y = -height;
                    break;
            }
            LocalBounds = new BoundingBox2D(x, y, x + width, y + height);
        }

        protected virtual void RecalcWorldParameters()
        {
            // Returns early unless the world matrix was invalidated; resetting only the local
            // bounds does not reach past this line.
            if (!IsWorldMatrixNew) return;
            RebuildLocalMatrix();

            // A root's world values are simply its local ones.
            if (_parent == null)
            {
                _worldMatrix = _localMatrix;
                _worldPosition = _position;
                _worldRotation = _rotation;
                _worldScale = _scale;
                _isWorldMatrixNew = false;
                return;
            }

            // The parent's world matrix is composed after the local matrix, so the child is placed
            // in the parent's full scaled, rotated and translated space.
            if (_transformInheritance == TransformInheritance.FullInheritance)
            {
                // parent world transformation/world bound is recursively updated here
                Matrix parentWorldMatrix = _parent.WorldMatrix;

                Matrix.Multiply(ref _localMatrix, ref parentWorldMatrix, out _worldMatrix);

                // The WorldMatrix getter above has already refreshed the parent, which is why
                // _parent._worldMatrix can be read directly as a field for the position transform
                // below.
                _worldRotation = _rotation + _parent.WorldRotation;
                _worldScale = new Vector2(_scale.X * _parent.WorldScale.X, _scale.Y * _parent.WorldScale.Y);

                // transform local position to world
                Vector2.Transform(ref _position, ref _parent._worldMatrix, out _worldPosition);
            }
            else if (_transformInheritance == TransformInheritance.PositionOnly)
            {
                // cache parent world translation
                Matrix _localTranslation = Matrix.CreateTranslation(_parent.WorldMatrix.Translation);

                // Only the parent's world translation is applied, so the child keeps its own
                // rotation and scale and is merely carried along.
                Matrix.Multiply(ref _localMatrix, ref _localTranslation, out _worldMatrix);
                _worldRotation = _rotation;
                _worldScale = _scale;

                Vector2.Transform(ref _position, ref _localTranslation, out _worldPosition);
            }
            else if (_transformInheritance == TransformInheritance.RotScaleOnly)
            {
                // cache parent world rotation and scale and build rotation and scale matrix
                Matrix parentWorld = _parent.WorldMatrix;
                // Zeroing the translation keeps the parent's rotation and scale but not its
                // position, so the child rotates and scales with the parent around the world
                // origin.
                parentWorld.Translation = Vector3.Zero;

                Matrix.Multiply(ref _localMatrix, ref parentWorld, out _worldMatrix);
                _worldRotation = _rotation + _parent.WorldRotation;
                _worldScale = new Vector2(_scale.X * _parent.WorldScale.X, _scale.Y * _parent.WorldScale.Y);

                Vector2.Transform(ref _position, ref parentWorld, out _worldPosition);
            }
            else if (_transformInheritance == TransformInheritance.PositionAndLocalRotScale)
            {
                // cache local rotation and scale and parent world translation
                Matrix _localTranslation = Matrix.CreateTranslation(_parent.WorldMatrix.Translation);
                // The parent's world rotation is applied first, then the local scale, rotation and
                // translation, and finally the parent's world translation.
                _worldMatrix = Matrix.CreateRotationZ(_parent.WorldRotation);

                Matrix.Multiply(ref _worldMatrix, ref _localMatrix, out _worldMatrix);
                Matrix.Multiply(ref _worldMatrix, ref _localTranslation, out _worldMatrix);

                _worldRotation = _parent.WorldRotation + _rotation;
                // This branch uses the parent's own scale field, not its WorldScale, so scale from
                // further ancestors is not included.
                _worldScale = new Vector2(_parent._scale.X * _scale.X, _parent._scale.Y * _scale.Y);

                Vector2.Transform(ref _position, ref _localTranslation, out _worldPosition);
            }

            _isWorldMatrixNew = false;
        }

        #endregion World

        #region Hierarchy

        private RenderNode2D _parent;
        /// <summary>
        /// Moving a node detaches it from the old parent's list, attaches it to the new one, takes
        /// the new parent's depth if the node is visible, and dirties its own and its descendants'
        /// world data.
        /// </summary>
        public RenderNode2D Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                if (_parent == value)
                    return;

                if (_parent != null)
                {
                    _parent._children.Remove(this);
                    if (_parent.CalculateChildrenNodeBounds)
                        _parent._InvalidateNodeBounds(true);
                }

                _parent = value;

                if (value != null)
                {
                    value._children.Add(this);
                    if (IsVisible)
                        _RecalcWorldDepth(value.WorldDepth);
                }

                _InvalidateWorldMatrix(true, true);
            }
        }

        protected void _InvalidateWorldMatrix(bool notifyChildren, bool notifyParents)
        {
            // The inverse is flagged as well, because it is derived from the world matrix.
            _isWorldMatrixNew = _inverseWorldMatrixDirty = true;

            // Children only pass the flag down; they do not notify parents, because this call
            // already handles the parent chain through the bounds invalidation below.
            if (notifyChildren)
                foreach (RenderNode2D child in _children)
                    child._InvalidateWorldMatrix(true, false);

            _InvalidateWorldBounds(notifyParents);
        }

        private void _InvalidateWorldBounds(bool notifyParents)
        {
            _worldBoundsDirty = true;
            _InvalidateNodeBounds(notifyParents);
        }

        /// <summary>
        /// The walk up the ancestors continues only while each parent calculates children node
        /// bounds.
        /// </summary>
        private void _InvalidateNodeBounds(bool notifyParents)
        {
            _nodeBoundsDirty = true;
            if (!notifyParents) return;
            if (_parent == null)
                return;
            if (_parent.CalculateChildrenNodeBounds)
                _parent._InvalidateNodeBounds(notifyParents);
        }
        /// <summary>
        /// A node's world depth is its own depth plus the parent's world depth: depth 0.1 under a
        /// parent at 0.5 gives 0.6, and that value is passed on to its visible children.
        /// </summary>
        private void _RecalcWorldDepth(float parentDepth)
        {
            // If the sum is unchanged, the children's sums are unchanged too, so the walk stops
            // there.
            var newDepth = _depth + parentDepth;
            // save recursion
            if (newDepth == _worldDepth) return;
            _worldDepth = newDepth;

            foreach (var child in _children.Where(child => child.IsVisible))
                child._RecalcWorldDepth(_worldDepth);
        }

        public bool IsParentOf(RenderNode2D child)
        {
            return _children.Contains(child);
        }

        /// <summary>
        /// Searches the whole subtree depth-first and returns true as soon as some level holds the
        /// node as a direct child.
        /// </summary>
        public bool IsAncestorOf(RenderNode2D deepChild)
        {
            if (IsParentOf(deepChild))
                return true;
            return _children.Any(child => child.IsAncestorOf(deepChild));
        }

        #endregion Hierarchy

        #region Transformation inh

        protected TransformInheritance _transformInheritance;

        public TransformInheritance TransformInheritance
        {
            get { return _transformInheritance; }
            set
            {
                _transformInheritance = value;
                _InvalidateWorldMatrix(true, true);
            }
        }

        #endregion Transformation inh
        #region Rendering

        internal bool IsClipped(BoundingBox2D frustumRect)
        {
            // A node is culled when it is hidden, when its node bounds miss the frustum, or when
            // it has opted into the window check and lies outside its window.
            return (!IsVisible) || !frustumRect.IntersectsWith(NodeBounds)
                || (IsVisibleInParentWindowRect && !_IsInParentWindowRect());
        }

        /// <summary>
        /// A node outside any window has no window rectangle to leave, so it counts as inside.
        /// </summary>
        private bool _IsInParentWindowRect()
        {
            // Only the nearest ancestor tagged with a Window is tested; further ancestors are
            // ignored.
            for (var node = _parent; node != null; node = node._parent)
            {
                if (node.Tag is Window)
                    return node.WorldBounds.IntersectsWith(NodeBounds);
            }
            return true;
        }

        /// <summary>
        /// Gives the offset from the top-left of the local bounds to the node's position, mirroring
        /// UpdateBoundingBase: Center alignment on a 100 × 40 box yields (50, 20). Right or Bottom
        /// alignment yields the full width or height.
        /// </summary>
        protected Vector2 GetRenderOrigin()
        {
            float xPositon;
            switch (_hAlign)
            {
                case HorizontalAlignment.Left:
                    xPositon = 0;
                    break;
                case HorizontalAlignment.Center:
                    xPositon = LocalBounds.Width / 2.0f;
                    break;
                default:
                    xPositon = LocalBounds.Width;
                    break;
            }
            float yPosition;
            switch (_vAlign)
            {
                case VerticalAlignment.Top:
                    yPosition = 0;
                    break;
                case VerticalAlignment.Center:
                    yPosition = LocalBounds.Height / 2.0f;
                    break;
                default:
                    yPosition = LocalBounds.Height;
                    break;
            }
            return new Vector2(xPositon, yPosition);
        }

        protected Vector2 GetRenderOrigin(AtlasImage image, bool flipH, bool flipV)
        {
            // The image's own offset, which depends on flipping, is added to the alignment origin.
            return GetRenderOrigin() + image.GetRenderOffset(flipH, flipV);
        }

        /// <summary>
        /// Does nothing here; subclasses draw through the context's sprite batch or device.
        /// </summary>
        protected internal virtual void Render(RenderContext renderContext) { }


        #endregion Rendering

        #region Helper methods

        public RenderNode2D FindChildNode(string name)
        {
            // Looks only at direct children and returns the first child with a matching name, or
            // null when none matches.
            return _children.FirstOrDefault(child => child.Name == name);
        }

        #endregion Helper methods
    }
}
