// Stand-in for Farseer Physics: a small 2D rigid-body engine offering only what the game calls.
// This file: factories, vertex lists and the explosion.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Common
{
    public class Vertices : List<Vector2>
    {
    }

    public static class PolygonTools
    {
        /// <summary>A rectangle of half sizes hx, hy around center, turned by angle.</summary>
        public static Vertices CreateRectangle(float hx, float hy, Vector2 center, float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            Vertices v = new Vertices();
            foreach (Vector2 corner in new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) })
                v.Add(center + new Vector2(c * corner.X - s * corner.Y, s * corner.X + c * corner.Y));
            return v;
        }
    }
}

namespace FarseerPhysics.Common.Decomposition
{
    internal static class DecompositionPlaceholder { }
}

namespace FarseerPhysics.Common.PhysicsLogic
{
    public class Explosion
    {
        // speed given at the centre per unit of maxForce; it falls to nothing at the radius
        private const float _speedPerForce = 60f;
        private World _world;

        public Explosion(World world)
        {
            _world = world;
        }

        /// <summary>Pushes the dynamic bodies whose centre is within radius away from pos, harder near it.</summary>
        public void Activate(Vector2 pos, float radius, float maxForce)
        {
            foreach (Body b in _world.BodyList.ToArray())
            {
                if (!b.Enabled || b.BodyType != BodyType.Dynamic) continue;
                Vector2 d = b.Center - pos;
                float dist = d.Length();
                if (dist >= radius) continue;
                Vector2 dir = dist > 1e-4f ? d / dist : Vector2.UnitY;
                b.Velocity += dir * (maxForce * _speedPerForce * (1 - dist / radius));
            }
        }
    }
}

namespace FarseerPhysics.Factories
{
    /// <summary>
    /// Methods taking a World make a new static body holding one fixture; a position puts the body there.
    /// Rectangle sizes are full sizes.
    /// </summary>
    public static class FixtureFactory
    {
        public static Fixture CreateRectangle(World world, float width, float height, float density, object userData)
        {
            return CreateRectangle(world, width, height, density, Vector2.Zero, userData);
        }

        public static Fixture CreateRectangle(World world, float width, float height, float density, Vector2 position, object userData)
        {
            Vertices v = PolygonTools.CreateRectangle(width / 2, height / 2, Vector2.Zero, 0);
            return CreatePolygon(world, v, density, position, userData);
        }

        public static Fixture CreateCircle(World world, float radius, float density, object userData)
        {
            return CreateCircle(world, radius, density, Vector2.Zero, userData);
        }

        public static Fixture CreateCircle(World world, float radius, float density, Vector2 position, object userData)
        {
            Body body = new Body(world);
            body.Position = position;
            return body.CreateFixture(new CircleShape(radius, density, Vector2.Zero), userData);
        }

        public static Fixture CreatePolygon(World world, Vertices vertices, float density, object userData)
        {
            return CreatePolygon(world, vertices, density, Vector2.Zero, userData);
        }

        private static Fixture CreatePolygon(World world, Vertices vertices, float density, Vector2 position, object userData)
        {
            Body body = new Body(world);
            body.Position = position;
            return body.CreateFixture(new PolygonShape(vertices.ToArray(), density), userData);
        }

        public static List<Fixture> CreateCompoundPolygon(List<Vertices> list, float density, Body body, object userData)
        {
            List<Fixture> fixtures = new List<Fixture>();
            foreach (Vertices v in list)
                fixtures.Add(body.CreateFixture(new PolygonShape(v.ToArray(), density), userData));
            return fixtures;
        }

        /// <summary>An edge on the body; things are pushed out on its left side, going from start to end.</summary>
        public static Fixture CreateEdge(Vector2 start, Vector2 end, Body body)
        {
            return body.CreateFixture(new EdgeShape(start, end));
        }
    }

    public static class JointFactory
    {
        /// <summary>Anchor is a point in bodyB's frame.</summary>
        public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchor)
        {
            return new RevoluteJoint(world, bodyA, bodyB, anchor);
        }

        /// <summary>Anchor is a point in bodyB's frame.</summary>
        public static WeldJoint CreateWeldJoint(World world, Body bodyA, Body bodyB, Vector2 anchor)
        {
            return new WeldJoint(world, bodyA, bodyB, anchor);
        }
    }
}
