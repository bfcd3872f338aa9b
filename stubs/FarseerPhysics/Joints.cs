// Stand-in for Farseer Physics: a small 2D rigid-body engine offering only what the game calls.
// This file: joints. Both keep a point of body B on a point of body A; jointed bodies do not collide.
using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    public abstract class Joint
    {
        internal Body BodyA, BodyB;
        internal Vector2 LocalAnchorA, LocalAnchorB; // from each body's origin, body frame
        private Vector2 _rA, _rB;
        private Vector2 _impulse;
        private float _k11, _k12, _k22;

        /// <summary>Anchor is a point in body B's frame; A's anchor is the same world point now.</summary>
        internal Joint(World world, Body bodyA, Body bodyB, Vector2 anchor)
        {
            BodyA = bodyA;
            BodyB = bodyB;
            LocalAnchorB = anchor;
            Vector2 worldAnchor = bodyB.Position + bodyB.Rotate(anchor);
            LocalAnchorA = Unrotate(bodyA, worldAnchor - bodyA.Position);
            world.JointList.Add(this);
            bodyA.Joints.Add(this);
            bodyB.Joints.Add(this);
        }

        internal void Detach()
        {
            if (BodyA.World != null) BodyA.World.JointList.Remove(this);
            BodyA.Joints.Remove(this);
            BodyB.Joints.Remove(this);
        }

        protected static Vector2 Unrotate(Body b, Vector2 v)
        {
            float c = (float)Math.Cos(b.Angle), s = (float)Math.Sin(b.Angle);
            return new Vector2(c * v.X + s * v.Y, -s * v.X + c * v.Y);
        }

        private void Arms()
        {
            _rA = BodyA.Rotate(LocalAnchorA - BodyA.LocalCenter);
            _rB = BodyB.Rotate(LocalAnchorB - BodyB.LocalCenter);
            float m = BodyA.InvMass + BodyB.InvMass, iA = BodyA.InvInertia, iB = BodyB.InvInertia;
            _k11 = m + iA * _rA.Y * _rA.Y + iB * _rB.Y * _rB.Y;
            _k12 = -iA * _rA.X * _rA.Y - iB * _rB.X * _rB.Y;
            _k22 = m + iA * _rA.X * _rA.X + iB * _rB.X * _rB.X;
        }

        private Vector2 SolveK(Vector2 v)
        {
            float det = _k11 * _k22 - _k12 * _k12;
            if (det == 0) return Vector2.Zero;
            det = 1 / det;
            return new Vector2(det * (_k22 * v.X - _k12 * v.Y), det * (_k11 * v.Y - _k12 * v.X));
        }

        /// <summary>
        /// The dt argument is unused here, so last step's accumulated impulse is applied in full;
        /// Farseer instead scales warm-start impulses by the ratio of the new step length to the
        /// old one, so steps of changing length start from a different first guess.
        /// </summary>
        internal virtual void Prepare(float dt)
        {
            Arms();
            BodyA.ApplyImpulse(-_impulse, _rA);
            BodyB.ApplyImpulse(_impulse, _rB);
        }

        internal virtual void SolveVelocity()
        {
            Vector2 cdot = BodyB.PointVelocity(_rB) - BodyA.PointVelocity(_rA);
            Vector2 impulse = -SolveK(cdot);
            _impulse += impulse;
            BodyA.ApplyImpulse(-impulse, _rA);
            BodyB.ApplyImpulse(impulse, _rB);
        }

        internal virtual void SolvePosition()
        {
            Arms();
            Vector2 error = BodyB.Center + _rB - BodyA.Center - _rA;
            Vector2 impulse = -SolveK(error);
            BodyA.Shift(-BodyA.InvMass * impulse, -BodyA.InvInertia * Body.Cross(_rA, impulse));
            BodyB.Shift(BodyB.InvMass * impulse, BodyB.InvInertia * Body.Cross(_rB, impulse));
        }

        protected static float AngularMass(Body a, Body b)
        {
            float k = a.InvInertia + b.InvInertia;
            return k > 0 ? 1 / k : 0;
        }
    }

    /// <summary>Bodies turn freely about the anchor; the motor (speed 0) brakes the turning.</summary>
    public class RevoluteJoint : Joint
    {
        /// <summary>
        /// Only the enable flag and the torque limit exist; Farseer's RevoluteJoint also has a
        /// motor speed and angle limits, which are absent here, so this motor can only brake the
        /// relative turning.
        /// </summary>
        public bool MotorEnabled;
        public float MaxMotorTorque;
        private float _motorImpulse, _maxImpulse;

        internal RevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchor)
            : base(world, bodyA, bodyB, anchor)
        {
        }

        internal override void Prepare(float dt)
        {
            _maxImpulse = MotorEnabled ? MaxMotorTorque * dt : 0;
            _motorImpulse = MathHelper.Clamp(_motorImpulse, -_maxImpulse, _maxImpulse);
            BodyA.AngularVelocity -= BodyA.InvInertia * _motorImpulse;
            BodyB.AngularVelocity += BodyB.InvInertia * _motorImpulse;
            base.Prepare(dt);
        }

        internal override void SolveVelocity()
        {
            if (_maxImpulse > 0)
            {
                float cdot = BodyB.AngularVelocity - BodyA.AngularVelocity;
                float total = MathHelper.Clamp(_motorImpulse - AngularMass(BodyA, BodyB) * cdot, -_maxImpulse, _maxImpulse);
                float impulse = total - _motorImpulse;
                _motorImpulse = total;
                BodyA.AngularVelocity -= BodyA.InvInertia * impulse;
                BodyB.AngularVelocity += BodyB.InvInertia * impulse;
            }
            base.SolveVelocity();
        }
    }

    /// <summary>Holds the bodies together at the angle they had when welded.</summary>
    public class WeldJoint : Joint
    {
        private float _referenceAngle, _angularImpulse;

        internal WeldJoint(World world, Body bodyA, Body bodyB, Vector2 anchor)
            : base(world, bodyA, bodyB, anchor)
        {
            _referenceAngle = bodyB.Angle - bodyA.Angle;
        }

        internal override void Prepare(float dt)
        {
            BodyA.AngularVelocity -= BodyA.InvInertia * _angularImpulse;
            BodyB.AngularVelocity += BodyB.InvInertia * _angularImpulse;
            base.Prepare(dt);
        }

        internal override void SolveVelocity()
        {
            float cdot = BodyB.AngularVelocity - BodyA.AngularVelocity;
            float impulse = -AngularMass(BodyA, BodyB) * cdot;
            _angularImpulse += impulse;
            BodyA.AngularVelocity -= BodyA.InvInertia * impulse;
            BodyB.AngularVelocity += BodyB.InvInertia * impulse;
            base.SolveVelocity();
        }

        internal override void SolvePosition()
        {
            float error = BodyB.Angle - BodyA.Angle - _referenceAngle;
            float impulse = -AngularMass(BodyA, BodyB) * error;
            BodyA.Shift(Vector2.Zero, -BodyA.InvInertia * impulse);
            BodyB.Shift(Vector2.Zero, BodyB.InvInertia * impulse);
            base.SolvePosition();
        }
    }
}
