// Plain stand-in for Risk of Rain 2 and its MMHOOK hooks: the types the mod uses, no networking, physics or animation
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using RoR2;
using RoR2.Skills;
using UnityEngine;

namespace RoR2
{
    public enum BuffIndex
    {
        Intangible,
        Overheat
    }

    public class CharacterBody : MonoBehaviour
    {
        public float baseDamage, levelDamage, baseCrit, levelCrit, baseMaxHealth, levelMaxHealth, baseArmor, baseRegen, levelRegen, baseMoveSpeed, baseAttackSpeed, baseJumpPower;
        public string baseNameToken;
        public GameObject crosshairPrefab, preferredPodPrefab;
        public float spreadBloomAngle;
        // True for the local player's body
        public bool hasEffectiveAuthority = true;
        // Each buff added, with its duration
        [NonSerialized]
        public List<(BuffIndex buff, float duration)> timedBuffs = new List<(BuffIndex buff, float duration)>();

        public void AddTimedBuff(BuffIndex buffType, float duration)
        {
            timedBuffs.Add((buffType, duration));
        }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelBaseTransform;
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary, secondary, utility, special;
#pragma warning disable 169 // set through reflection
        private GenericSkill[] allSkills;
#pragma warning restore 169
    }

    public class GenericSkill : MonoBehaviour
    {
        private SkillFamily _skillFamily = null;

        public SkillFamily skillFamily => _skillFamily;

        // The game's use of the skill: its state entered on the body's state machine of that name
        public void Execute()
        {
            SkillDef skillDef = skillFamily.defaultSkillDef;
            EntityStateMachine machine = gameObject.GetComponents<EntityStateMachine>().First(m => m.customName == skillDef.activationStateMachineName);
            machine.SetNextState((EntityState)Activator.CreateInstance(skillDef.activationState.stateType));
        }
    }

    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        [NonSerialized]
        public EntityState state;

        /// <summary>
        /// This stub leaves the old state and enters the new one at once, unlike Risk of Rain 2,
        /// where SetNextState only queues the state and the machine switches on its next update.
        /// </summary>
        public void SetNextState(EntityState newState)
        {
            state?.OnExit();
            state = newState;
            newState.outer = this;
            newState.OnEnter();
        }

        /// <summary>
        /// Always a fresh Idle here, unlike Risk of Rain 2, where the main state is the type in the
        /// machine's mainStateType.
        /// </summary>
        public void SetNextStateToMain()
        {
            SetNextState(new Idle());
        }

        public void FixedUpdate()
        {
            state?.FixedUpdate();
        }
    }

    public class SurvivorDef
    {
        public GameObject bodyPrefab, displayPrefab;
        public string descriptionToken, name, unlockableName;
        public Color primaryColor;
    }

    public static class ViewablesCatalog
    {
        public class Node
        {
            public Node(string name, bool isFolder, Node parent)
            {
            }
        }
    }

    public static class BodyCatalog
    {
        static GameObject[] bodyPrefabs = new GameObject[0];

        public static event Action<List<GameObject>> getAdditionalEntries;

        // Fills the catalog from the additional entries, through the hooks that mods added
        public static void Init()
        {
            global::On.RoR2.BodyCatalog.Run(() =>
            {
                List<GameObject> entries = new List<GameObject>();
                getAdditionalEntries?.Invoke(entries);
                bodyPrefabs = entries.ToArray();
            });
        }

        public static int FindBodyIndex(string bodyName)
        {
            return Array.FindIndex(bodyPrefabs, body => body.name == bodyName);
        }

        public static GameObject GetBodyPrefab(int bodyIndex)
        {
            return bodyIndex >= 0 && bodyIndex < bodyPrefabs.Length ? bodyPrefabs[bodyIndex] : null;
        }
    }

    public struct LayerIndex
    {
        public int mask;

        public static LayerIndex world = new LayerIndex { mask = 1 };
    }

    // No hit scan: each attack fired is kept where a caller can read it
    public class BulletAttack
    {
        public enum FalloffModel
        {
            DefaultBullet
        }

        public static List<BulletAttack> fired = new List<BulletAttack>();

        public GameObject owner, weapon, tracerEffectPrefab, hitEffectPrefab;
        public Vector3 origin, aimVector;
        public float minSpread, maxSpread, procCoefficient, damage, force, maxDistance;
        public int bulletCount, stopperMask;
        public FalloffModel falloffModel;
        public bool isCrit, HitEffectNormal, smartCollision;

        public void Fire()
        {
            fired.Add(this);
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public SerializableEntityStateType activationState;
        public string activationStateMachineName, skillDescriptionToken, skillName, skillNameToken;
        public int baseMaxStock, rechargeStock, requiredStock, stockToConsume;
        public float baseRechargeInterval, shootDelay;
        public bool beginSkillCooldownOnSkillEnd, canceledFromSprinting, fullRestockOnAssign, isBullets, isCombatSkill, mustKeyPress, noSprint;
        public InterruptPriority interruptPriority;
        public Sprite icon;
    }

    public class SkillFamily : ScriptableObject
    {
        public struct Variant
        {
            public SkillDef skillDef;
            public string unlockableName;
            public ViewablesCatalog.Node viewableNode;
        }

        public Variant[] variants;

        public SkillDef defaultSkillDef => variants[0].skillDef;
    }
}

namespace On.RoR2
{
    // The game's MMHOOK hook on BodyCatalog.Init
    public static class BodyCatalog
    {
        public delegate void orig_Init();
        public delegate void hook_Init(orig_Init orig);

        public static event hook_Init Init;

        // Runs the game's Init through every hook added, each handed the next as orig
        internal static void Run(orig_Init orig)
        {
            foreach (hook_Init hook in Init?.GetInvocationList() ?? new Delegate[0])
            {
                orig_Init next = orig;
                orig = () => hook(next);
            }
            orig();
        }
    }
}

namespace EntityStates
{
    public enum InterruptPriority
    {
        Any,
        Skill
    }

    public struct SerializableEntityStateType
    {
        public Type stateType;

        public SerializableEntityStateType(Type stateType)
        {
            this.stateType = stateType;
        }
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        public float fixedAge;

        protected GameObject gameObject => outer.gameObject;
        protected CharacterBody characterBody => gameObject.GetComponent<CharacterBody>();
        protected bool isAuthority => characterBody.hasEffectiveAuthority;

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void FixedUpdate()
        {
            fixedAge += Time.fixedDeltaTime;
        }

        public virtual InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Any;
        }

        // No animator
        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
        }
    }

    // The state machine's main state: nothing to do
    public class Idle : EntityState
    {
    }

    public class BaseState : EntityState
    {
        static readonly System.Random random = new System.Random();

        protected float attackSpeedStat, damageStat, critStat;

        // The body's stats, at level one
        public override void OnEnter()
        {
            base.OnEnter();
            attackSpeedStat = characterBody.baseAttackSpeed;
            damageStat = characterBody.baseDamage;
            critStat = characterBody.baseCrit;
        }

        protected Ray GetAimRay()
        {
            return new Ray(characterBody.transform.position, characterBody.transform.forward);
        }

        protected void StartAimMode(Ray aimRay, float duration, bool snap)
        {
        }

        protected bool RollCrit()
        {
            return random.NextDouble() * 100 < critStat;
        }
    }
}

namespace EntityStates.Mage.Weapon
{
    public class FireLaserbolt : BaseState
    {
    }
}

namespace EntityStates.Commando.CommandoWeapon
{
    public class CastSmokescreen : BaseState
    {
    }
}
