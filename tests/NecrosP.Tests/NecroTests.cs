/*
 * Checks what the NecrosP plugin registers and how its skills run against the stubs. The static
 * constructor loads the plugin and starts the body catalog once, and every test reads or drives
 * the one NecrosBody prefab found there. Skill tests go through Use, which returns only the
 * entries that one Execute added to the static BulletAttack.fired and timedBuffs lists. They then
 * tick the Weapon machine by hand.
 */
using System;
using System.Linq;
using EntityStates;
using EntityStates.Commando.CommandoWeapon;
using EntityStates.Mage.Weapon;
using HandsOfEletricStats.EntityStates;
using HandsOfFireStats.EntityStates;
using R2API;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using Xunit;

namespace NecrosP.Tests
{
    // The plugin is loaded once, as BepInEx loads it, and the catalog started: both are static in the game
    public class NecroTests
    {
        static readonly GameObject body;

        /// <summary>
        /// Init runs only the hooks and getAdditionalEntries handlers present when it is called,
        /// and Necro's Awake runs inside AddComponent, so the plugin has to be added first.
        /// </summary>
        static NecroTests()
        {
            new GameObject("BepInEx").AddComponent<Necro>();
            BodyCatalog.Init();
            body = BodyCatalog.GetBodyPrefab(BodyCatalog.FindBodyIndex("NecrosBody"));
        }

        /// <summary>
        /// Resources.Load caches by path regardless of case, so this returns the same object the
        /// plugin was given for that path, which lets Assert.Same compare them.
        /// </summary>
        static GameObject Prefab(string bodyName)
        {
            return Resources.Load<GameObject>("Prefabs/CharacterBodies/" + bodyName);
        }

        [Fact]
        public void LoadingRegistersTheSurvivorWithItsStats()
        {
            SurvivorDef survivor = SurvivorAPI.survivorDefs.Single(s => s.name == "NecrosBody");
            CharacterBody stats = survivor.bodyPrefab.GetComponent<CharacterBody>();
            Assert.Same(body, survivor.bodyPrefab);
            Assert.Equal(new[] { 12f, 2f, 400f, 20f, 2f, 11f, 1.8f, 15f }, new[] { stats.baseDamage, stats.baseCrit, stats.baseMaxHealth, stats.baseArmor, stats.baseRegen, stats.baseMoveSpeed, stats.baseAttackSpeed, stats.baseJumpPower });
            Assert.Same(Resources.Load<GameObject>("prefabs/networkedobjects/survivorpod"), stats.preferredPodPrefab);
            Assert.Same(Resources.Load<GameObject>("prefabs/crosshair/smgcrosshair"), stats.crosshairPrefab);
            Assert.Contains("SolsaZa creations", survivor.descriptionToken);
            Assert.Equal(new Color(0.8039216f, 0.48235294f, 0.84313726f), survivor.primaryColor);
            // In the stub, a body's modelBaseTransform is its own Transform, and Instantiate
            // points it at the clone's Transform, so this expects the display prefab to be the
            // body prefab itself.
            Assert.Same(body.GetComponent<ModelLocator>().modelBaseTransform.gameObject, survivor.displayPrefab);
            // The Artificer it was cloned from keeps its own skills
            Assert.Equal(4, Prefab("MageBody").GetComponents<GenericSkill>().Length);
        }

        [Fact]
        public void CatalogStartRenamesTheBody()
        {
            Assert.Equal("The Necro", body.GetComponent<CharacterBody>().baseNameToken);
        }

        [Fact]
        public void LoadoutHoldsOneRegisteredSkillPerSlot()
        {
            SkillLocator locator = body.GetComponent<SkillLocator>();
            // Each row gives the slot, the state its skill enters, its name token, its recharge
            // interval in seconds, and the body and GenericSkill index whose default icon it must
            // reuse.
            var slots = new[]
            {
                (locator.primary, typeof(FireLaserbolt), "hands of energy", 0f, "MercBody", 2),
                (locator.secondary, typeof(HandsOfFire), "Hands of plasma", 4f, "MageBody", 3),
                (locator.utility, typeof(CastSmokescreen), "One With the wind", 2f, "LoaderBody", 0),
                (locator.special, typeof(FireLightningBomb), "Climate storm", 1.5f, "HuntressBody", 3)
            };
            // GetComponents keeps the order in which components were added, so this also requires
            // exactly these four GenericSkills, primary first.
            Assert.Equal(slots.Select(s => s.Item1), body.GetComponents<GenericSkill>());
            foreach (var (slot, state, name, cooldown, iconBody, iconSlot) in slots)
            {
                SkillDef skill = Assert.Single(slot.skillFamily.variants).skillDef;
                Assert.Equal(state, skill.activationState.stateType);
                Assert.Equal(name, skill.skillNameToken);
                Assert.NotEmpty(skill.skillDescriptionToken);
                Assert.Equal(cooldown, skill.baseRechargeInterval);
                // Each stub body gives every skill its own new Sprite, so sameness proves the icon
                // came from that exact slot of that body.
                Assert.Same(Prefab(iconBody).GetComponents<GenericSkill>()[iconSlot].skillFamily.defaultSkillDef.icon, skill.icon);
                Assert.Contains(slot.skillFamily, SkillAPI.skillFamilies);
                Assert.Contains(skill, LoadoutAPI.skillDefs);
            }
        }

        // Uses the slot's skill as the game does; returns the attacks fired and the buffs added
        static (BulletAttack[] attacks, (BuffIndex, float)[] buffs) Use(string slot)
        {
            SkillLocator locator = body.GetComponent<SkillLocator>();
            CharacterBody characterBody = body.GetComponent<CharacterBody>();
            // The lists are static and grow across all tests, so their lengths are taken before
            // Execute; any slot name other than "secondary" uses the special skill.
            int fired = BulletAttack.fired.Count, buffed = characterBody.timedBuffs.Count;
            (slot == "secondary" ? locator.secondary : locator.special).Execute();
            return (BulletAttack.fired.Skip(fired).ToArray(), characterBody.timedBuffs.Skip(buffed).ToArray());
        }

        [Theory]
        [InlineData("secondary", typeof(HandsOfFire), BuffIndex.Intangible, 5f, 50, 36f, 200f, 0.6f)]
        [InlineData("special", typeof(FireLightningBomb), BuffIndex.Overheat, 2f, 5, 960f, 30f, 0.5f)]
        public void StateBuffsFiresAndReturnsToMainAfterItsDuration(string slot, Type state, BuffIndex buff, float buffDuration, int bullets, float damage, float range, float baseDuration)
        {
            EntityStateMachine weapon = body.GetComponent<EntityStateMachine>();
            var (attacks, buffs) = Use(slot);
            // The stub's SetNextState enters the state at once, so it is current right after
            // Execute with no tick.
            Assert.IsType(state, weapon.state);
            Assert.Equal(new[] { (buff, buffDuration) }, buffs);
            BulletAttack attack = Assert.Single(attacks);
            Assert.Equal((bullets, damage, range), (attack.bulletCount, attack.damage, attack.maxDistance));
            // Fired from the body where it aims
            Assert.Equal((body.transform.position, body.transform.forward), (attack.origin, attack.aimVector));
            // Scaled by the body's attack speed of 1.8
            int ticks = (int)Math.Ceiling(baseDuration / 1.8f / Time.fixedDeltaTime);
            // For the secondary, 0.6 / 1.8 / 0.02 is about 16.7, which rounds up to 17 ticks.
            // After 16 ticks, at fixedAge 0.32 s, the state must still run, and the 17th tick, at
            // 0.34 s, passes the 0.333 s duration and must return it to Idle. The special gives
            // about 13.9, which rounds up to 14.
            for (int i = 1; i < ticks; i++)
            {
                weapon.FixedUpdate();
            }
            Assert.IsType(state, weapon.state);
            weapon.FixedUpdate();
            Assert.IsType<Idle>(weapon.state);
        }

        [Theory]
        [InlineData("secondary", BuffIndex.Intangible)]
        [InlineData("special", BuffIndex.Overheat)]
        public void BodyWithoutAuthorityIsBuffedButFiresNothingAndStays(string slot, BuffIndex buff)
        {
            EntityStateMachine weapon = body.GetComponent<EntityStateMachine>();
            // The flag lives on the shared body, so finally restores it whatever the asserts do.
            body.GetComponent<CharacterBody>().hasEffectiveAuthority = false;
            try
            {
                var (attacks, buffs) = Use(slot);
                EntityState state = weapon.state;
                Assert.Equal(buff, Assert.Single(buffs).Item1);
                Assert.Empty(attacks);
                // 100 ticks are 2 s, well past either scaled duration, so the state is expected
                // never to leave on its own.
                for (int i = 0; i < 100; i++)
                {
                    weapon.FixedUpdate();
                }
                Assert.Same(state, weapon.state);
            }
            finally
            {
                body.GetComponent<CharacterBody>().hasEffectiveAuthority = true;
            }
        }
    }
}
