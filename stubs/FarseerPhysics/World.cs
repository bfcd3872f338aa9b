// Stand-in for Farseer Physics: a small 2D rigid-body engine offering only what the game calls.
// This file: the world (stepping, contact events, ray casts), categories and callback types.
// Units are metres, kilograms and seconds; y points up; angles are counter-clockwise radians.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics
{
    internal static class Settings
    {
        public const int VelocityIterations = 8;
        public const int PositionIterations = 3;
        public const float ContactMargin = 0.02f;   // shapes closer than this are touching
        public const float LinearSlop = 0.005f;     // penetration left alone
        public const float Baumgarte = 0.2f;        // part of the penetration removed per position iteration
        public const float MaxCorrection = 0.2f;
        public const float BounceThreshold = 1f;    // slower impacts do not bounce
    }
}

namespace FarseerPhysics.Dynamics
{
    [Flags]
    public enum Category
    {
        None = 0,
        Cat1 = 1, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3, Cat5 = 1 << 4, Cat6 = 1 << 5,
        Cat7 = 1 << 6, Cat8 = 1 << 7, Cat9 = 1 << 8, Cat10 = 1 << 9, Cat11 = 1 << 10, Cat12 = 1 << 11,
        Cat13 = 1 << 12, Cat14 = 1 << 13, Cat15 = 1 << 14, Cat16 = 1 << 15, Cat17 = 1 << 16, Cat18 = 1 << 17,
        Cat19 = 1 << 18, Cat20 = 1 << 19, Cat21 = 1 << 20, Cat22 = 1 << 21, Cat23 = 1 << 22, Cat24 = 1 << 23,
        Cat25 = 1 << 24, Cat26 = 1 << 25, Cat27 = 1 << 26, Cat28 = 1 << 27, Cat29 = 1 << 28, Cat30 = 1 << 29,
        Cat31 = 1 << 30,
        All = int.MaxValue
    }

    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }

    /// <summary>
    /// Called for each fixture a ray crosses. Return -1 to ignore the fixture, 0 to stop,
    /// a fraction to clip the ray there, 1 to go on.
    /// </summary>
    public delegate float RayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction);

    /// <summary>
    /// Raised when two fixtures begin touching. Returning false lets the pair pass through;
    /// such a pair is asked again at every step while they overlap.
    /// </summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    /// <summary>Raised when two touching fixtures come apart.</summary>
    public delegate void OnSeparationEventHandler(Fixture fixtureA, Fixture fixtureB);

    public class CollisionFilter
    {
        public Category CollisionCategories = Category.Cat1;
        public Category CollidesWith = Category.All;
    }

    public class World
    {
        public List<Body> BodyList = new List<Body>();
        internal List<Joint> JointList = new List<Joint>();
        /// <summary>
        /// Gravity is internal here and is set only by the constructor; Farseer's World exposes it
        /// publicly, so game code can change it between steps.
        /// </summary>
        internal Vector2 Gravity;

        private Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();
        private List<Fixture> _proxies = new List<Fixture>();
        private List<Contact> _begun = new List<Contact>();
        private List<Contact> _ended = new List<Contact>();
        private List<long> _stale = new List<long>();
        private List<Contact> _solving = new List<Contact>();
        private List<Joint> _joints = new List<Joint>();
        private List<Body> _bodies = new List<Body>();
        private int _stamp;
        private static Comparison<Fixture> _byMinX = (a, b) => a.AabbMin.X.CompareTo(b.AabbMin.X);

        public World(Vector2 gravity)
        {
            Gravity = gravity;
        }

        public void RemoveBody(Body body)
        {
            if (body.World != this) return;
            BodyList.Remove(body);
            foreach (Joint j in body.Joints.ToArray())
                j.Detach();
            body.World = null;
        }

        /// <summary>
        /// No time-of-impact pass follows the solve, unlike Farseer, which sweeps fast bodies
        /// against static ones (and bullets against dynamic ones) so they do not tunnel; here a
        /// fast body can pass through a thin shape within one step.
        /// </summary>
        public void Step(float dt)
        {
            if (dt <= 0) return;
            FindContacts();
            RaiseEvents();
            Solve(dt);
        }

        #region Contacts and events
        private void FindContacts()
        {
            _stamp++;
            _proxies.Clear();
            foreach (Body b in BodyList)
            {
                if (!b.Enabled) continue;
                foreach (Fixture f in b.FixtureList)
                {
                    f.Synchronize();
                    _proxies.Add(f);
                }
            }
            _proxies.Sort(_byMinX);

            float m = Settings.ContactMargin;
            for (int i = 0; i < _proxies.Count; i++)
            {
                Fixture fa = _proxies[i];
                for (int j = i + 1; j < _proxies.Count && _proxies[j].AabbMin.X <= fa.AabbMax.X + m; j++)
                {
                    Fixture fb = _proxies[j];
                    if (fa.AabbMax.Y + m < fb.AabbMin.Y || fb.AabbMax.Y + m < fa.AabbMin.Y) continue;
                    if (!ShouldCollide(fa, fb)) continue;
                    Fixture first = fa.Id < fb.Id ? fa : fb, second = fa.Id < fb.Id ? fb : fa;
                    long key = ((long)first.Id << 32) | (uint)second.Id;
                    Contact c;
                    bool known = _contacts.TryGetValue(key, out c);
                    if (!known) c = new Contact(first, second);
                    c.Evaluate();
                    if (c.PointCount == 0) continue;
                    c.Stamp = _stamp;
                    if (!known) _contacts.Add(key, c);
                }
            }

            _begun.Clear();
            _ended.Clear();
            _stale.Clear();
            foreach (KeyValuePair<long, Contact> pair in _contacts)
            {
                Contact c = pair.Value;
                if (c.Stamp != _stamp)
                {
                    _stale.Add(pair.Key);
                    if (c.Touching && c.IsLive(this)) _ended.Add(c);
                }
                else if (!c.Touching)
                    _begun.Add(c);
            }
            foreach (long key in _stale)
                _contacts.Remove(key);
        }

        private static bool ShouldCollide(Fixture a, Fixture b)
        {
            Body ba = a.Body, bb = b.Body;
            if (ba == bb) return false;
            if (ba.BodyType != BodyType.Dynamic && bb.BodyType != BodyType.Dynamic) return false;
            if ((a.CollisionFilter.CollidesWith & b.CollisionFilter.CollisionCategories) == 0 ||
                (b.CollisionFilter.CollidesWith & a.CollisionFilter.CollisionCategories) == 0)
                return false;
            foreach (Joint j in ba.Joints)
                if (j.BodyA == bb || j.BodyB == bb) return false;
            return true;
        }

        // Game code may add or remove bodies in these handlers, so each pair is checked before it is reported.
        private void RaiseEvents()
        {
            foreach (Contact c in _begun)
            {
                Fixture a = c.FixtureA, b = c.FixtureB;
                bool touch = true;
                if (a.OnCollision != null && c.IsLive(this))
                    touch = a.OnCollision(a, b, c);
                if (b.OnCollision != null && c.IsLive(this))
                    touch = b.OnCollision(b, a, c) && touch;
                c.Touching = touch && c.IsLive(this);
            }
            foreach (Contact c in _ended)
            {
                Fixture a = c.FixtureA, b = c.FixtureB;
                if (a.OnSeparation != null && c.IsLive(this)) a.OnSeparation(a, b);
                if (b.OnSeparation != null && c.IsLive(this)) b.OnSeparation(b, a);
            }
        }
        #endregion

        #region Solver
        /// <summary>
        /// Every enabled dynamic body is integrated at each step, because nothing here ever sleeps;
        /// in Farseer, bodies at rest fall asleep and are skipped until something wakes them.
        /// </summary>
        private void Solve(float dt)
        {
            _bodies.Clear();
            foreach (Body b in BodyList)
            {
                if (b.Enabled && b.BodyType == BodyType.Dynamic)
                {
                    b.IntegrateVelocity(dt, Gravity);
                    _bodies.Add(b);
                }
                else if (b.Enabled && b.BodyType == BodyType.Kinematic)
                    _bodies.Add(b);
                b.Force = Vector2.Zero;
                b.Torque = 0;
            }

            _solving.Clear();
            foreach (Contact c in _contacts.Values)
            {
                if (!c.Touching || !c.IsLive(this)) continue;
                c.Prepare(dt);
                _solving.Add(c);
            }
            foreach (Contact c in _solving) c.WarmStart();
            _joints.Clear();
            foreach (Joint j in JointList)
            {
                if (!j.BodyA.Enabled || !j.BodyB.Enabled) continue;
                j.Prepare(dt);
                _joints.Add(j);
            }

            for (int i = 0; i < Settings.VelocityIterations; i++)
            {
                foreach (Joint j in _joints) j.SolveVelocity();
                foreach (Contact c in _solving) c.SolveVelocity();
            }

            foreach (Contact c in _solving) c.StoreFinalSeparation(dt);
            foreach (Body b in _bodies) b.IntegratePosition(dt);

            for (int i = 0; i < Settings.PositionIterations; i++)
            {
                foreach (Contact c in _solving) c.SolvePosition();
                foreach (Joint j in _joints) j.SolvePosition();
            }
        }
        #endregion

        #region Ray casts
        public void RayCast(RayCastCallback callback, Vector2 point1, Vector2 point2)
        {
            Vector2 d = point2 - point1;
            if (d.LengthSquared() == 0) return;
            float maxFraction = 1;
            foreach (Body b in BodyList.ToArray())
            {
                if (!b.Enabled || b.World != this) continue;
                for (int i = 0; i < b.FixtureList.Count; i++)
                {
                    Fixture f = b.FixtureList[i];
                    f.Synchronize();
                    Vector2 end = point1 + d * maxFraction;
                    if (Math.Max(point1.X, end.X) < f.AabbMin.X || Math.Min(point1.X, end.X) > f.AabbMax.X ||
                        Math.Max(point1.Y, end.Y) < f.AabbMin.Y || Math.Min(point1.Y, end.Y) > f.AabbMax.Y)
                        continue;
                    float fraction;
                    Vector2 normal;
                    if (!f.RayCast(point1, d, maxFraction, out fraction, out normal)) continue;
                    float value = callback(f, point1 + d * fraction, normal, fraction);
                    if (value == 0) return;
                    if (value > 0) maxFraction = Math.Min(value, 1);
                }
            }
        }
        #endregion
    }
}

namespace FarseerPhysics.Controllers
{
    /// <summary>
    /// This namespace holds no controller types, unlike Farseer, which has controllers such as
    /// gravity and buoyancy; the class only gives the namespace a member.
    /// </summary>
    internal static class ControllersPlaceholder { }
}
