/*
 * Builds a static sensor body from a level polygon and derives the traffic light's placement from
 * that polygon. CreatePhysics runs once from the constructor. It shifts the polygon's inner points
 * in place, centres the points, splits them into compound fixtures and moves the body to the
 * centre. Position and Rotation come from the polygon's first and last points, and Destroy removes
 * the body from the physics service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Components;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.Physics;
using FarseerPhysics;
using FarseerPhysics.Collision.Shapes;

namespace ParkingMania.Parts
{
    internal class TrafficLightPhysics : PhysicsPartBase
    {
        private readonly PolygonEntity _trafficLightPolygon;
        private Body _trafficLightBody;
        private Vector2 _position;

        public List<Vector2> Points { get { return _trafficLightPolygon.Points; } }

        public List<Vector2> SimPoints { get; private set; }

        private TrafficLightPhysics(PolygonEntity boundsPolygon) : base("boundsPhysics")
        {
            _trafficLightPolygon = boundsPolygon;
            CreatePhysics();
        }

        public override void Destroy()
        {
            PhysicsService.Instance.RemoveBody(_trafficLightBody);
            base.Destroy();
        }

        void CreatePhysics()
        {
            _trafficLightBody = PhysicsService.Instance.CreateBody(BodyType.Static);

            // Midpoint of the first and last points, scaled by 0.05. The shift below leaves those
            // two points unchanged.
            _position = (_trafficLightPolygon.Points[0] + _trafficLightPolygon.Points.Last()) * 0.05f / 2;

            // Only the inner points move, by (5,5) in polygon units. The list belongs to the
            // PolygonEntity, so the change also shows through Points.
            for (int i = 1; i < _trafficLightPolygon.Points.Count - 1; i++)
            {
                _trafficLightPolygon.Points[i] = _trafficLightPolygon.Points[i] + new Vector2(5, 5);
            }

            var center = Vector2.Zero;
            foreach (var p in _trafficLightPolygon.Points)
            {
                center.X += p.X;
                center.Y += p.Y;
            }
            center /= _trafficLightPolygon.Points.Count;

            // The vertices are made relative to the average point so the body origin sits at the
            // centre; SetTransformIgnoreContacts below places it there.
            SimPoints = _trafficLightPolygon.Points.Select(p => ConvertUnits.ToSimUnits(p - center)).ToList();

            List<Vertices> triangles = Triangulate.ConvexPartition(new Vertices(SimPoints), TriangulationAlgorithm.Earclip, true);
            FixtureFactory.AttachCompoundPolygon(triangles, 0, _trafficLightBody);
            var sim = ConvertUnits.ToSimUnits(center);
            _trafficLightBody.SetTransformIgnoreContacts(ref sim, 0);
            _trafficLightBody.CollisionCategories = Category.Cat14;
            // The body is in category 14 and meets only categories 8 and 15. As a sensor it
            // reports overlaps without any collision response.
            _trafficLightBody.CollidesWith = Category.Cat8 | Category.Cat15;
            _trafficLightBody.IsSensor = true;
        }

        public static TrafficLightPhysics CreateAndAddTo(Bunch bunch, PolygonEntity boundsPolygon)
        {
            var part = new TrafficLightPhysics(boundsPolygon);
            bunch.RemovePart<TrafficLightPhysics>();
            bunch.AddPart(part);

            return part;
        }

        public override void PreUpdate(GameTime time)
		{
        }

        public override void PostUpdate()
        {
        }

        public override Body MainBody { get { return _trafficLightBody; } }

        public Vector2 Position { get { return _position; } }

        /// <summary>
        /// Angle in radians of the line from the first point to the last. A first point of (0,0)
        /// and a last point of (0,10) give π/2.
        /// </summary>
        public float Rotation
        {
            get
            {
                var left = _trafficLightPolygon.Points.First();
                var right = _trafficLightPolygon.Points.Last();
                var delta = right - left;

                return (float)Math.Atan2(delta.Y, delta.X);
            }
        }

        public object Tag
        {
            get { return _trafficLightBody.UserData; }
            set { _trafficLightBody.UserData = value; }
        }
    }
}
