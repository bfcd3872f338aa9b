// Stand-in for Farseer Physics: a small 2D rigid-body engine offering only what the game calls.
// This file: bodies and fixtures.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Dynamics
{
    public class Body
    {
        internal World World;
        internal List<Joint> Joints = new List<Joint>();
        internal Vector2 Center;      // centre of mass, world
        internal Vector2 LocalCenter; // centre of mass, body frame
        internal float Angle;
        internal Vector2 Velocity;
        internal float AngularVelocity;
        internal Vector2 Force;
        internal float Torque;
        internal float InvMass, InvInertia;
        internal Vector2 Moved;       // position correction of this step, for contacts
        internal float Turned;
        internal int Version;         // changes whenever the body moves

        private BodyType _type = BodyType.Static;
        private bool _fixedRotation;

        public List<Fixture> FixtureList = new List<Fixture>();
        public bool Enabled = true;
        public bool IgnoreGravity;
        public float LinearDamping;
        public float AngularDamping;

        public Body(World world)
        {
            World = world;
            world.BodyList.Add(this);
        }

        #region Properties
        public BodyType BodyType
        {
            get { return _type; }
            set
            {
                // Unlike Farseer, which also clears Force and Torque and wakes the body when its
                // type changes, this setter keeps any force or torque applied before the change.
                _type = value;
                if (value == BodyType.Static)
                {
                    Velocity = Vector2.Zero;
                    AngularVelocity = 0;
                }
                ResetMass();
            }
        }

        public Vector2 Position
        {
            get { return Center - Rotate(LocalCenter); }
            set
            {
                Center = value + Rotate(LocalCenter);
                Version++;
            }
        }

        public float Rotation
        {
            get { return Angle; }
            set
            {
                Vector2 position = Position;
                Angle = value;
                Center = position + Rotate(LocalCenter);
                Version++;
            }
        }

        public Vector2 LinearVelocity
        {
            get { return Velocity; }
            // A static body takes this velocity here, while Farseer ignores the set on a static
            // body and wakes a body given a nonzero velocity.
            set { Velocity = value; }
        }

        public bool FixedRotation
        {
            get { return _fixedRotation; }
            set
            {
                _fixedRotation = value;
                AngularVelocity = 0;
                ResetMass();
            }
        }
        #endregion

        #region Methods
        public void ResetDynamics()
        {
            Velocity = Vector2.Zero;
            AngularVelocity = 0;
            Force = Vector2.Zero;
            Torque = 0;
        }

        /// <summary>Force at the centre of mass, acting during the next step.</summary>
        public void ApplyForce(Vector2 force)
        {
            // This adds to a body of any type, while Farseer adds only to a dynamic body and wakes
            // it; ResetMass gives a non-dynamic body InvMass and InvInertia of 0, so
            // IntegrateVelocity turns no force or torque of theirs into speed.
            Force += force;
        }

        /// <summary>Force at a world point, acting during the next step.</summary>
        public void ApplyForce(Vector2 force, Vector2 point)
        {
            Force += force;
            Torque += Cross(point - Center, force);
        }

        public Fixture CreateFixture(Shape shape)
        {
            return CreateFixture(shape, null);
        }

        internal Fixture CreateFixture(Shape shape, object userData)
        {
            Fixture f = new Fixture(this, shape, userData);
            FixtureList.Add(f);
            ResetMass();
            return f;
        }

        internal void ResetMass()
        {
            Vector2 position = Position;
            float mass = 0, inertia = 0;
            Vector2 center = Vector2.Zero;
            foreach (Fixture f in FixtureList)
            {
                float m, i;
                Vector2 c;
                f.Shape.ComputeMass(out m, out c, out i);
                mass += m;
                center += m * c;
                inertia += i;
            }
            LocalCenter = mass > 0 ? center / mass : Vector2.Zero;
            Center = position + Rotate(LocalCenter);
            inertia -= mass * LocalCenter.LengthSquared();
            if (_type != BodyType.Dynamic)
            {
                InvMass = 0;
                InvInertia = 0;
                return;
            }
            InvMass = mass > 0 ? 1 / mass : 1;
            InvInertia = (_fixedRotation || inertia <= 0) ? 0 : 1 / inertia;
        }

        internal void IntegrateVelocity(float dt, Vector2 gravity)
        {
            Vector2 g = IgnoreGravity ? Vector2.Zero : gravity;
            Velocity += dt * (g + InvMass * Force);
            AngularVelocity += dt * InvInertia * Torque;
            Velocity *= 1 / (1 + dt * LinearDamping);
            AngularVelocity *= 1 / (1 + dt * AngularDamping);
        }

        internal void IntegratePosition(float dt)
        {
            Center += dt * Velocity;
            Angle += dt * AngularVelocity;
            Moved = Vector2.Zero;
            Turned = 0;
            Version++;
        }

        internal void Shift(Vector2 move, float turn)
        {
            if (move == Vector2.Zero && turn == 0) return;
            Center += move;
            Angle += turn;
            Moved += move;
            Turned += turn;
            Version++;
        }

        internal Vector2 Rotate(Vector2 v)
        {
            float c = (float)Math.Cos(Angle), s = (float)Math.Sin(Angle);
            return new Vector2(c * v.X - s * v.Y, s * v.X + c * v.Y);
        }

        internal Vector2 PointVelocity(Vector2 r)
        {
            return Velocity + new Vector2(-AngularVelocity * r.Y, AngularVelocity * r.X);
        }

        internal void ApplyImpulse(Vector2 impulse, Vector2 r)
        {
            Velocity += InvMass * impulse;
            AngularVelocity += InvInertia * Cross(r, impulse);
        }

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
        #endregion
    }

    public class Fixture
    {
        private static int _nextId;

        internal int Id;
        internal Vector2 AabbMin, AabbMax;
        internal Vector2[] WorldVertices; // polygon corners or edge ends, world
        internal Vector2[] WorldNormals;
        internal Vector2 WorldCenter;     // circle centre, world
        private int _syncedVersion = -1;

        public CollisionFilter CollisionFilter = new CollisionFilter();
        public float Friction = 0.2f;
        public float Restitution;
        public object UserData;
        public OnCollisionEventHandler OnCollision;
        public OnSeparationEventHandler OnSeparation;

        public Body Body { get; private set; }
        public Shape Shape { get; private set; }

        internal Fixture(Body body, Shape shape, object userData)
        {
            Id = ++_nextId;
            Body = body;
            // This keeps the caller's shape object itself, so later changes to that shape reach
            // this fixture; Farseer gives each fixture its own clone of the shape.
            Shape = shape;
            UserData = userData;
            int n = shape.Vertices == null ? 0 : shape.Vertices.Length;
            WorldVertices = new Vector2[n];
            WorldNormals = new Vector2[n];
        }

        /// <summary>Brings the world-space copy of the shape up to date with the body.</summary>
        internal void Synchronize()
        {
            if (_syncedVersion == Body.Version) return;
            _syncedVersion = Body.Version;
            Vector2 origin = Body.Position;
            if (Shape.Vertices == null)
            {
                WorldCenter = origin + Body.Rotate(Shape.Center);
                Vector2 r = new Vector2(Shape.Radius);
                AabbMin = WorldCenter - r;
                AabbMax = WorldCenter + r;
                return;
            }
            AabbMin = new Vector2(float.MaxValue);
            AabbMax = new Vector2(float.MinValue);
            for (int i = 0; i < Shape.Vertices.Length; i++)
            {
                Vector2 v = origin + Body.Rotate(Shape.Vertices[i]);
                WorldVertices[i] = v;
                WorldNormals[i] = Body.Rotate(Shape.Normals[i]);
                AabbMin = Vector2.Min(AabbMin, v);
                AabbMax = Vector2.Max(AabbMax, v);
            }
        }

        internal bool RayCast(Vector2 p, Vector2 d, float maxFraction, out float fraction, out Vector2 normal)
        {
            return Shape.RayCast(this, p, d, maxFraction, out fraction, out normal);
        }
    }
}
