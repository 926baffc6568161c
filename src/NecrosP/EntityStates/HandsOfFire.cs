/*
 * An entity state that fires one 50-bullet volley with tracers along the aim ray, then hands the
 * weapon state machine back to its main state. OnEnter derives the duration from attack speed,
 * plays the gesture over that time and adds a 5-second timed buff. FixedUpdate ends the state once
 * fixedAge passes the duration.
 */
using EntityStates;
using UnityEngine;
using RoR2;

namespace HandsOfFireStats.EntityStates
{
    public class HandsOfFire : BaseState
    {

        public float baseDuration = 0.6f;

        public GameObject effectPrefab = Resources.Load<GameObject>("prefabs/effects/impacteffects/impactlightning");
        private float duration;
        public GameObject hitEffectPrefab = Resources.Load<GameObject>("prefabs/effects/impacteffects/icecullexplosion");
        public GameObject tracerEffectPrefab = Resources.Load<GameObject>("prefabs/effects/tracers/tracerwisp");

        public override void OnEnter()
        {
            base.OnEnter();
            // Example: baseDuration 0.6 at attackSpeedStat 1.5 gives 0.4 seconds, which also sets
            // the gesture's playback length.
            duration = baseDuration / attackSpeedStat;
            var aimRay = GetAimRay();
            StartAimMode(aimRay, 2f, false);
            PlayAnimation("Gesture, Additive", "HoldGauntletsUp", "FireGauntlet.playbackRate", duration);
            characterBody.AddTimedBuff(BuffIndex.Intangible, 5f);

            if (isAuthority)
            {
                // Each of the 50 bullets deals 3 × damageStat, so if every bullet lands the volley
                // totals 150 × damageStat.
                var attack = new BulletAttack
                {
                    owner = gameObject,
                    weapon = gameObject,
                    origin = aimRay.origin,
                    aimVector = aimRay.direction,
                    minSpread = 1.5f,
                    maxSpread = characterBody.spreadBloomAngle,
                    bulletCount = 50,
                    procCoefficient = 1f,
                    damage = 3f * damageStat,
                    force = 3f,
                    falloffModel = BulletAttack.FalloffModel.DefaultBullet,
                    tracerEffectPrefab = tracerEffectPrefab,
                    hitEffectPrefab = hitEffectPrefab,
                    isCrit = RollCrit(),
                    
                    HitEffectNormal = false
                };

                // World geometry stops the bullets, and none travel past 200 units.
                attack.stopperMask = LayerIndex.world.mask;
                attack.smartCollision = true;
                attack.maxDistance = 200f;

                attack.Fire();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (fixedAge >= duration && isAuthority) outer.SetNextStateToMain();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
