// Stand-in for Farseer Physics: a small 2D rigid-body engine offering only what the game calls.
// This file: shapes, ray tests, contact points between shapes, and the contact solver.
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Collision.Shapes
{
    internal enum ShapeKind
    {
        Circle,
        Polygon,
        Edge
    }

    /// <summary>
    /// A circle (Center, Radius), a convex polygon (counter-clockwise Vertices with outward Normals)
    /// or an edge (two Vertices; it pushes things out on its left side, going from the first end to the second).
    /// </summary>
    public abstract class Shape
    {
        internal ShapeKind Kind;
        internal float Density;
        internal Vector2 Center;
        internal float Radius;
        internal Vector2[] Vertices;
        internal Vector2[] Normals;

        /// <summary>Mass, centroid and second moment about the body origin.</summary>
        internal abstract void ComputeMass(out float mass, out Vector2 centroid, out float inertia);

        internal abstract bool RayCast(Fixture f, Vector2 p, Vector2 d, float maxFraction, out float fraction, out Vector2 normal);
    }

    internal sealed class CircleShape : Shape
    {
        public CircleShape(float radius, float density, Vector2 center)
        {
            Kind = ShapeKind.Circle;
            Radius = radius;
            Density = density;
            Center = center;
        }

        internal override void ComputeMass(out float mass, out Vector2 centroid, out float inertia)
        {
            mass = Density * MathHelper.Pi * Radius * Radius;
            centroid = Center;
            inertia = mass * (0.5f * Radius * Radius + Center.LengthSquared());
        }

        internal override bool RayCast(Fixture f, Vector2 p, Vector2 d, float maxFraction, out float fraction, out Vector2 normal)
        {
            fraction = 0;
            normal = Vector2.Zero;
            Vector2 s = p - f.WorldCenter;
            float c = s.LengthSquared() - Radius * Radius;
            if (c <= 0) return false; // starts inside
            float a = d.LengthSquared(), b = Vector2.Dot(s, d);
            float disc = b * b - a * c;
            if (disc < 0 || b >= 0) return false;
            float t = (-b - (float)Math.Sqrt(disc)) / a;
            if (t < 0 || t > maxFraction) return false;
            fraction = t;
            normal = Vector2.Normalize(s + t * d);
            return true;
        }
    }

    internal sealed class PolygonShape : Shape
    {
        public PolygonShape(Vector2[] vertices, float density)
        {
            Kind = ShapeKind.Polygon;
            Density = density;
            int n = vertices.Length;
            float area = 0;
            for (int i = 0; i < n; i++)
                area += Body.Cross(vertices[i], vertices[(i + 1) % n]);
            Vertices = (Vector2[])vertices.Clone();
            if (area < 0) Array.Reverse(Vertices);
            Normals = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                Vector2 e = Vertices[(i + 1) % n] - Vertices[i];
                Normals[i] = Vector2.Normalize(new Vector2(e.Y, -e.X));
            }
        }

        internal override void ComputeMass(out float mass, out Vector2 centroid, out float inertia)
        {
            // fan of triangles from the body origin
            float area = 0, second = 0;
            centroid = Vector2.Zero;
            int n = Vertices.Length;
            for (int i = 0; i < n; i++)
            {
                Vector2 a = Vertices[i], b = Vertices[(i + 1) % n];
                float twice = Body.Cross(a, b);
                area += 0.5f * twice;
                centroid += twice / 6f * (a + b);
                second += twice / 12f * (a.LengthSquared() + Vector2.Dot(a, b) + b.LengthSquared());
            }
            centroid = area != 0 ? centroid / area : Vector2.Zero;
            mass = Density * area;
            inertia = Density * second;
        }

        internal override bool RayCast(Fixture f, Vector2 p, Vector2 d, float maxFraction, out float fraction, out Vector2 normal)
        {
            fraction = 0;
            normal = Vector2.Zero;
            float lower = 0, upper = maxFraction;
            int face = -1;
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vector2 n = f.WorldNormals[i];
                float num = Vector2.Dot(n, f.WorldVertices[i] - p);
                float den = Vector2.Dot(n, d);
                if (den == 0)
                {
                    if (num < 0) return false;
                }
                else if (den < 0 && num < lower * den)
                {
                    lower = num / den;
                    face = i;
                }
                else if (den > 0 && num < upper * den)
                    upper = num / den;
                if (upper < lower) return false;
            }
            if (face < 0) return false; // starts inside
            fraction = lower;
            normal = f.WorldNormals[face];
            return true;
        }
    }

    /// <summary>
    /// Farseer's edge collides on both sides, while this one has a front and a back: EdgeCircle and
    /// EdgePolygon push only towards WorldNormals[0].
    /// </summary>
    internal sealed class EdgeShape : Shape
    {
        public EdgeShape(Vector2 start, Vector2 end)
        {
            Kind = ShapeKind.Edge;
            Vertices = new Vector2[] { start, end };
            Vector2 e = end - start;
            Vector2 n = Vector2.Normalize(new Vector2(-e.Y, e.X));
            Normals = new Vector2[] { n, -n };
        }

        internal override void ComputeMass(out float mass, out Vector2 centroid, out float inertia)
        {
            mass = 0;
            centroid = Vector2.Zero;
            inertia = 0;
        }

        internal override bool RayCast(Fixture f, Vector2 p, Vector2 d, float maxFraction, out float fraction, out Vector2 normal)
        {
            fraction = 0;
            normal = Vector2.Zero;
            Vector2 a = f.WorldVertices[0], e = f.WorldVertices[1] - a;
            float den = Body.Cross(d, e);
            if (den == 0) return false;
            float t = Body.Cross(a - p, e) / den;
            float s = Body.Cross(a - p, d) / den;
            if (t < 0 || t > maxFraction || s < 0 || s > 1) return false;
            fraction = t;
            normal = f.WorldNormals[0];
            if (Vector2.Dot(normal, d) > 0) normal = -normal;
            return true;
        }
    }
}

namespace FarseerPhysics.Collision
{
    using FarseerPhysics.Collision.Shapes;

    internal struct ContactPoint
    {
        public Vector2 Point;
        public float Separation;
        public int Id;
        public float NormalImpulse, TangentImpulse;
        public Vector2 RA, RB;
        public float NormalMass, TangentMass, TargetSpeed;
    }

    /// <summary>Contact points between two fixtures; the normal points from A to B.</summary>
    internal static class Narrowphase
    {
        public static int Collide(Fixture a, Fixture b, ref Vector2 normal, ContactPoint[] points)
        {
            ShapeKind ka = a.Shape.Kind, kb = b.Shape.Kind;
            bool flip = false;
            if (ka > kb || (ka == kb && ka == ShapeKind.Edge))
            {
                if (ka == kb) return 0;
                Fixture t = a; a = b; b = t;
                ShapeKind tk = ka; ka = kb; kb = tk;
                flip = true;
            }
            int count;
            if (ka == ShapeKind.Circle && kb == ShapeKind.Circle) count = Circles(a, b, ref normal, points);
            else if (ka == ShapeKind.Circle) count = kb == ShapeKind.Polygon
                ? PolygonCircle(b, a, ref normal, points) : EdgeCircle(b, a, ref normal, points);
            else if (kb == ShapeKind.Polygon) count = Polygons(a, b, ref normal, points);
            else count = EdgePolygon(b, a, ref normal, points);
            // the helpers above put the normal from their first argument to their second
            bool reversed = (ka == ShapeKind.Circle && kb != ShapeKind.Circle) || (ka == ShapeKind.Polygon && kb == ShapeKind.Edge);
            if (reversed != flip) normal = -normal;
            return count;
        }

        private static int Circles(Fixture a, Fixture b, ref Vector2 normal, ContactPoint[] points)
        {
            Vector2 d = b.WorldCenter - a.WorldCenter;
            float dist = d.Length(), ra = a.Shape.Radius, rb = b.Shape.Radius;
            float sep = dist - ra - rb;
            if (sep > Settings.ContactMargin) return 0;
            normal = dist > 1e-6f ? d / dist : Vector2.UnitY;
            SetPoint(points, 0, a.WorldCenter + normal * (ra + 0.5f * sep), sep, 0);
            return 1;
        }

        private static int PolygonCircle(Fixture p, Fixture c, ref Vector2 normal, ContactPoint[] points)
        {
            Vector2 center = c.WorldCenter;
            float r = c.Shape.Radius;
            Vector2[] v = p.WorldVertices, n = p.WorldNormals;
            int count = v.Length, face = 0;
            float best = float.MinValue;
            for (int i = 0; i < count; i++)
            {
                float s = Vector2.Dot(n[i], center - v[i]);
                if (s > r + Settings.ContactMargin) return 0;
                if (s > best) { best = s; face = i; }
            }
            Vector2 v1 = v[face], v2 = v[(face + 1) % count];
            if (best > 0 && Vector2.Dot(center - v1, v2 - v1) < 0)
                return CornerCircle(v1, center, r, ref normal, points);
            if (best > 0 && Vector2.Dot(center - v2, v1 - v2) < 0)
                return CornerCircle(v2, center, r, ref normal, points);
            normal = n[face];
            float sep = best - r;
            SetPoint(points, 0, center - normal * (r + 0.5f * sep), sep, 0);
            return 1;
        }

        private static int CornerCircle(Vector2 corner, Vector2 center, float r, ref Vector2 normal, ContactPoint[] points)
        {
            Vector2 d = center - corner;
            float dist = d.Length();
            if (dist - r > Settings.ContactMargin) return 0;
            normal = dist > 1e-6f ? d / dist : Vector2.UnitY;
            float sep = dist - r;
            SetPoint(points, 0, corner + normal * (0.5f * sep), sep, 1);
            return 1;
        }

        private static int EdgeCircle(Fixture e, Fixture c, ref Vector2 normal, ContactPoint[] points)
        {
            Vector2 center = c.WorldCenter, a = e.WorldVertices[0], b = e.WorldVertices[1], up = e.WorldNormals[0];
            float r = c.Shape.Radius;
            Vector2 ab = b - a;
            float t = MathHelper.Clamp(Vector2.Dot(center - a, ab) / ab.LengthSquared(), 0, 1);
            float side = Vector2.Dot(center - a, up);
            if (side < 0 && t > 0 && t < 1)
            {
                // behind the edge but over it: push out to the front, unless it went right through
                if (side < -r) return 0;
                normal = up;
                float deep = side - r;
                SetPoint(points, 0, center - up * (r + 0.5f * deep), deep, 0);
                return 1;
            }
            return CornerCircle(a + t * ab, center, r, ref normal, points);
        }

        private static float MaxSeparation(Fixture p, Fixture q, out int face)
        {
            Vector2[] v = p.WorldVertices, n = p.WorldNormals, w = q.WorldVertices;
            float best = float.MinValue;
            face = 0;
            for (int i = 0; i < v.Length; i++)
            {
                float min = float.MaxValue;
                for (int j = 0; j < w.Length; j++)
                    min = Math.Min(min, Vector2.Dot(n[i], w[j] - v[i]));
                if (min > best) { best = min; face = i; }
            }
            return best;
        }

        private static int Polygons(Fixture a, Fixture b, ref Vector2 normal, ContactPoint[] points)
        {
            int faceA, faceB;
            float sepA = MaxSeparation(a, b, out faceA);
            if (sepA > Settings.ContactMargin) return 0;
            float sepB = MaxSeparation(b, a, out faceB);
            if (sepB > Settings.ContactMargin) return 0;
            int count;
            if (sepB > sepA + 2 * Settings.LinearSlop) // prefer A: a steady choice keeps the points' ids
            {
                count = ClipFace(b.WorldVertices[faceB], b.WorldVertices[(faceB + 1) % b.WorldVertices.Length],
                    b.WorldNormals[faceB], a, (faceB << 1) | 1, points);
                normal = -b.WorldNormals[faceB];
            }
            else
            {
                count = ClipFace(a.WorldVertices[faceA], a.WorldVertices[(faceA + 1) % a.WorldVertices.Length],
                    a.WorldNormals[faceA], b, faceA << 1, points);
                normal = a.WorldNormals[faceA];
            }
            return count;
        }

        private static int EdgePolygon(Fixture e, Fixture p, ref Vector2 normal, ContactPoint[] points)
        {
            Vector2 a = e.WorldVertices[0], b = e.WorldVertices[1], up = e.WorldNormals[0];
            float min = float.MaxValue, max = float.MinValue;
            foreach (Vector2 v in p.WorldVertices)
            {
                float s = Vector2.Dot(up, v - a);
                min = Math.Min(min, s);
                max = Math.Max(max, s);
            }
            if (min > Settings.ContactMargin || max < 0) return 0;
            for (int i = 0; i < p.WorldVertices.Length; i++)
            {
                Vector2 n = p.WorldNormals[i], v = p.WorldVertices[i];
                if (Math.Min(Vector2.Dot(n, a - v), Vector2.Dot(n, b - v)) > Settings.ContactMargin) return 0;
            }
            // the edge is always the reference face, so things are pushed out to its front
            normal = up;
            return ClipFace(a, b, up, p, 0, points);
        }

        /// <summary>
        /// Clips the face of the other polygon that faces the reference face (v1, v2, n)
        /// to the reference face's sides; keeps the points near or behind the reference face.
        /// </summary>
        private static int ClipFace(Vector2 v1, Vector2 v2, Vector2 n, Fixture other, int id, ContactPoint[] points)
        {
            Vector2[] w = other.WorldVertices, wn = other.WorldNormals;
            int count = w.Length, inc = 0;
            float most = float.MaxValue;
            for (int i = 0; i < count; i++)
            {
                float dot = Vector2.Dot(wn[i], n);
                if (dot < most) { most = dot; inc = i; }
            }
            Vector2 p0 = w[inc], p1 = w[(inc + 1) % count];
            int id0 = inc, id1 = (inc + 1) % count;
            Vector2 t = v2 - v1;
            t.Normalize();
            // the sides are widened a little so that faces of equal length keep their corners (and ids)
            float widen = 2 * Settings.LinearSlop;
            if (!Clip(ref p0, ref id0, ref p1, ref id1, -t, widen - Vector2.Dot(t, v1), 14)) return 0;
            if (!Clip(ref p0, ref id0, ref p1, ref id1, t, widen + Vector2.Dot(t, v2), 15)) return 0;
            int found = 0;
            float s0 = Vector2.Dot(n, p0 - v1), s1 = Vector2.Dot(n, p1 - v1);
            if (s0 <= Settings.ContactMargin) SetPoint(points, found++, p0 - 0.5f * s0 * n, s0, id | (id0 << 8));
            if (s1 <= Settings.ContactMargin) SetPoint(points, found++, p1 - 0.5f * s1 * n, s1, id | (id1 << 8));
            return found;
        }

        /// <summary>Keeps the part of segment p0-p1 where dot(normal, x) &lt;= offset.</summary>
        private static bool Clip(ref Vector2 p0, ref int id0, ref Vector2 p1, ref int id1, Vector2 normal, float offset, int clipId)
        {
            float d0 = Vector2.Dot(normal, p0) - offset, d1 = Vector2.Dot(normal, p1) - offset;
            if (d0 > 0 && d1 > 0) return false;
            if (d0 > 0)
            {
                p0 = p0 + (d0 / (d0 - d1)) * (p1 - p0);
                id0 = clipId;
            }
            else if (d1 > 0)
            {
                p1 = p0 + (d0 / (d0 - d1)) * (p1 - p0);
                id1 = clipId;
            }
            return true;
        }

        private static void SetPoint(ContactPoint[] points, int i, Vector2 point, float sep, int id)
        {
            points[i].Point = point;
            points[i].Separation = sep;
            points[i].Id = id;
        }
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    using FarseerPhysics.Collision.Shapes;

    /// <summary>A pair of fixtures whose shapes touch or nearly touch.</summary>
    public class Contact
    {
        internal Fixture FixtureA, FixtureB;
        internal bool Touching; // reported to the game and solved
        internal int Stamp;
        internal int PointCount;
        internal Vector2 Normal;
        internal ContactPoint[] Points = new ContactPoint[2];
        private ContactPoint[] _old = new ContactPoint[2];
        private float _friction, _restitution;

        internal Contact(Fixture a, Fixture b)
        {
            FixtureA = a;
            FixtureB = b;
        }

        internal bool IsLive(World world)
        {
            Body a = FixtureA.Body, b = FixtureB.Body;
            return a.World == world && b.World == world && a.Enabled && b.Enabled;
        }

        /// <summary>Finds the contact points, keeping the impulses of points seen last step.</summary>
        internal void Evaluate()
        {
            int oldCount = PointCount;
            Array.Copy(Points, _old, 2);
            PointCount = Narrowphase.Collide(FixtureA, FixtureB, ref Normal, Points);
            for (int i = 0; i < PointCount; i++)
            {
                Points[i].NormalImpulse = 0;
                Points[i].TangentImpulse = 0;
                for (int j = 0; j < oldCount; j++)
                {
                    if (_old[j].Id != Points[i].Id) continue;
                    Points[i].NormalImpulse = _old[j].NormalImpulse;
                    Points[i].TangentImpulse = _old[j].TangentImpulse;
                }
            }
        }

        internal void Prepare(float dt)
        {
            Body a = FixtureA.Body, b = FixtureB.Body;
            _friction = (float)Math.Sqrt(FixtureA.Friction * FixtureB.Friction);
            _restitution = Math.Max(FixtureA.Restitution, FixtureB.Restitution);
            Vector2 n = Normal, t = new Vector2(n.Y, -n.X);
            for (int i = 0; i < PointCount; i++)
            {
                ContactPoint cp = Points[i];
                cp.RA = cp.Point - a.Center;
                cp.RB = cp.Point - b.Center;
                cp.NormalMass = InverseOf(a, b, cp.RA, cp.RB, n);
                cp.TangentMass = InverseOf(a, b, cp.RA, cp.RB, t);
                // Farseer's solver biases the normal speed only for a restitution bounce; aiming
                // at -separation/dt so that a gap closes within the step is particular to this
                // stub.
                float vn = Vector2.Dot(b.PointVelocity(cp.RB) - a.PointVelocity(cp.RA), n);
                // a gap may close during the step; a fast impact bounces
                cp.TargetSpeed = cp.Separation > 0 ? -cp.Separation / dt : 0;
                if (vn < -Settings.BounceThreshold)
                    cp.TargetSpeed = Math.Max(cp.TargetSpeed, -_restitution * vn);
                Points[i] = cp;
            }
        }

        /// <summary>Starts from last step's impulses; done once every contact is prepared.</summary>
        internal void WarmStart()
        {
            Body a = FixtureA.Body, b = FixtureB.Body;
            Vector2 t = new Vector2(Normal.Y, -Normal.X);
            for (int i = 0; i < PointCount; i++)
            {
                Vector2 impulse = Points[i].NormalImpulse * Normal + Points[i].TangentImpulse * t;
                a.ApplyImpulse(-impulse, Points[i].RA);
                b.ApplyImpulse(impulse, Points[i].RB);
            }
        }

        private static float InverseOf(Body a, Body b, Vector2 ra, Vector2 rb, Vector2 dir)
        {
            float rna = Body.Cross(ra, dir), rnb = Body.Cross(rb, dir);
            float k = a.InvMass + b.InvMass + a.InvInertia * rna * rna + b.InvInertia * rnb * rnb;
            return k > 0 ? 1 / k : 0;
        }

        internal void SolveVelocity()
        {
            Body a = FixtureA.Body, b = FixtureB.Body;
            Vector2 n = Normal, t = new Vector2(n.Y, -n.X);
            for (int i = 0; i < PointCount; i++)
            {
                ContactPoint cp = Points[i];
                float vt = Vector2.Dot(b.PointVelocity(cp.RB) - a.PointVelocity(cp.RA), t);
                float max = _friction * cp.NormalImpulse;
                float total = MathHelper.Clamp(cp.TangentImpulse - cp.TangentMass * vt, -max, max);
                Vector2 impulse = (total - cp.TangentImpulse) * t;
                cp.TangentImpulse = total;
                a.ApplyImpulse(-impulse, cp.RA);
                b.ApplyImpulse(impulse, cp.RB);
                Points[i] = cp;
            }
            // Here every normal point is solved on its own, one after the other; Farseer solves
            // the two points of a two-point contact together in a block solver.
            for (int i = 0; i < PointCount; i++)
            {
                ContactPoint cp = Points[i];
                float vn = Vector2.Dot(b.PointVelocity(cp.RB) - a.PointVelocity(cp.RA), n);
                float total = Math.Max(cp.NormalImpulse - cp.NormalMass * (vn - cp.TargetSpeed), 0);
                Vector2 impulse = (total - cp.NormalImpulse) * n;
                cp.NormalImpulse = total;
                a.ApplyImpulse(-impulse, cp.RA);
                b.ApplyImpulse(impulse, cp.RB);
                Points[i] = cp;
            }
        }

        /// <summary>Separation the points will have once the bodies moved with their new velocities.</summary>
        internal void StoreFinalSeparation(float dt)
        {
            Body a = FixtureA.Body, b = FixtureB.Body;
            for (int i = 0; i < PointCount; i++)
            {
                ContactPoint cp = Points[i];
                cp.Separation += dt * Vector2.Dot(b.PointVelocity(cp.RB) - a.PointVelocity(cp.RA), Normal);
                Points[i] = cp;
            }
        }

        /// <summary>Pushes overlapping bodies apart, a part of the overlap at a time.</summary>
        internal void SolvePosition()
        {
            Body a = FixtureA.Body, b = FixtureB.Body;
            Vector2 n = Normal;
            for (int i = 0; i < PointCount; i++)
            {
                ContactPoint cp = Points[i];
                Vector2 movedA = a.Moved + new Vector2(-a.Turned * cp.RA.Y, a.Turned * cp.RA.X);
                Vector2 movedB = b.Moved + new Vector2(-b.Turned * cp.RB.Y, b.Turned * cp.RB.X);
                float sep = cp.Separation + Vector2.Dot(movedB - movedA, n);
                float c = MathHelper.Clamp(Settings.Baumgarte * (sep + Settings.LinearSlop), -Settings.MaxCorrection, 0);
                if (c >= 0) continue;
                Vector2 impulse = -cp.NormalMass * c * n;
                a.Shift(-a.InvMass * impulse, -a.InvInertia * Body.Cross(cp.RA, impulse));
                b.Shift(b.InvMass * impulse, b.InvInertia * Body.Cross(cp.RB, impulse));
            }
        }
    }
}
