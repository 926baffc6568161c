/*
 * An entity state that fires one volley of five bullets along the aim ray, then returns the weapon
 * state machine to its main state. OnEnter scales the duration by attack speed, plays the gesture
 * and adds a 2-second timed buff. On the authority only, it also fires the volley. FixedUpdate
 * compares fixedAge against that same duration to decide when to leave.
 */
using EntityStates;
using UnityEngine;
using RoR2;

namespace HandsOfEletricStats.EntityStates
{
    public class FireLightningBomb : BaseState
    {

        public float baseDuration = 0.5f;

        public GameObject effectPrefab = Resources.Load<GameObject>("prefabs/effects/impacteffects/icecullexplosion");
        private float duration;
        public GameObject hitEffectPrefab = Resources.Load<GameObject>("prefabs/effects/impacteffects/lightningstrikeimpact");

        public override void OnEnter()
        {
            base.OnEnter();
            // Duration shrinks as attack speed grows: at attackSpeedStat 2, 0.5 / 2 = 0.25 seconds
            // before the state can end.
            duration = baseDuration / attackSpeedStat;
            var aimRay = GetAimRay();
            StartAimMode(aimRay, 50f, false);
            PlayAnimation("Gesture, Override", "FireShotgun", "FireShotgun.playbackRate", duration * 1.1f);
            characterBody.AddTimedBuff(BuffIndex.Overheat, 2f);

            // Only the instance with authority fires the volley; other peers still play the
            // animation and add the buff above.
            if (isAuthority)
            {
                var attack = new BulletAttack
                {
                    owner = gameObject,
                    weapon = gameObject,
                    origin = aimRay.origin,
                    aimVector = aimRay.direction,
                    minSpread = 300f,
                    maxSpread = characterBody.spreadBloomAngle,
                    bulletCount = 5,
                    procCoefficient = 1f,
                    damage = 80f * damageStat,
                    force = 3f,
                    falloffModel = BulletAttack.FalloffModel.DefaultBullet,
                    hitEffectPrefab = hitEffectPrefab,
                    isCrit = RollCrit(),
                    
                    HitEffectNormal = false
                };

                attack.stopperMask = LayerIndex.world.mask;
                attack.smartCollision = true;
                attack.maxDistance = 30f;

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

            // The exit waits until fixedAge reaches the scaled duration, and only the authority
            // changes state.
            if (fixedAge >= duration && isAuthority) outer.SetNextStateToMain();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
