using BepInEx;
using EntityStates;
using HandsOfEletricStats.EntityStates;
using HandsOfFireStats.EntityStates;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.Skills;
using System;
using UnityEngine;

namespace NecrosP
{
    /// <summary>
    /// The BepInDependency makes R2API load before this plugin. The submodule list requests the
    /// R2API parts this class calls.
    /// </summary>
    [BepInDependency("com.bepis.r2api")]
    [BepInPlugin("com.thenecro.necro", "thenecro", "1.0")]
    [R2APISubmoduleDependency(new string[]
    {
            "SurvivorAPI",
            "LoadoutAPI",
            "PrefabAPI",
            "SkillAPI"
    })]
    public class Necro : BaseUnityPlugin
    {
        // Awake is run before the first frame of the game is run.
        public GameObject NecroBody;
        // Builds the survivor once at plugin load. Skill slots must exist before Skills() fills
        // them. The prefab must also be handed to the catalog before BodyCatalog.Init runs.
        public void Awake()
        {
            // The clone's name "NecrosBody" is what the BodyCatalog.Init hook looks up, so the two
            // must stay identical.
            NecroBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody"), "NecrosBody");

            //Display prefab used on the character select screen
            var displayPrefab = NecroBody.GetComponent<ModelLocator>().modelBaseTransform.gameObject;

            //Hook up the survivor pod visual
            NecroBody.GetComponent<CharacterBody>().preferredPodPrefab = Resources.Load<GameObject>("prefabs/networkedobjects/survivorpod");

            //Remove existing skills
            foreach (GenericSkill skill in NecroBody.GetComponentsInChildren<GenericSkill>())
            {
                // DestroyImmediate removes the copied skills at once, before new GenericSkill
                // components are added within this same call.
                UnityEngine.Object.DestroyImmediate(skill);
            }

            //Initialize skillslots
            SkillLocator skills = NecroBody.GetComponent<SkillLocator>();
            // allSkills is private, so it is set by reflection. It is emptied so it holds none of
            // the destroyed components.
            Reflection.SetFieldValue(skills, "allSkills", new GenericSkill[0]);
            //Add our skill families
            skills.primary = NecroBody.AddComponent<GenericSkill>();
            // Each slot gets its own family with exactly one variant slot. Skills() writes index
            // 0, so the array must have at least one entry.
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            SkillAPI.AddSkillFamily(newFamily);
            // _skillFamily is set by reflection. The string must match the field name in
            // GenericSkill.
            Reflection.SetFieldValue(skills.primary,"_skillFamily", newFamily);

            // Secondary, utility and special repeat the primary steps, each with a separate family
            // so no variants are shared.
            skills.secondary = NecroBody.AddComponent<GenericSkill>();
            newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            SkillAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue(skills.secondary, "_skillFamily", newFamily);

            skills.utility = NecroBody.AddComponent<GenericSkill>();
            newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            SkillAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue(skills.utility, "_skillFamily", newFamily);

            skills.special = NecroBody.AddComponent<GenericSkill>();
            newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            SkillAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue(skills.special, "_skillFamily", newFamily);



            // This is where you set the different skill options for the survivor. This is included in the Skills() method
            Skills();

            // Here you can set all the stats for your survivor
            CharacterBody bodyComponent = NecroBody.GetComponent<CharacterBody>();
            // Level stats add per level after the first. For example, damage at level 10 is 12 +
            // 0.6 × 9 = 17.4, and health is 400 + 30 × 9 = 670.
            bodyComponent.baseDamage = 12;
            bodyComponent.levelDamage = 0.6f;
            bodyComponent.baseCrit = 2f;
            bodyComponent.levelCrit = 1f;
            bodyComponent.baseMaxHealth = 400;
            bodyComponent.levelMaxHealth = 30;
            bodyComponent.baseArmor = 20;
            bodyComponent.baseRegen = 2;
            bodyComponent.levelRegen = 0.4f;
            bodyComponent.baseMoveSpeed = 11;
            // The skill states divide their base durations by this value, so every state runs
            // about 1.8 times faster than its base.
            bodyComponent.baseAttackSpeed = 1.8f;
            bodyComponent.baseJumpPower = 15;

            // GetComponentInChildren checks the root object first, so this is the same
            // CharacterBody as bodyComponent.
            CharacterBody bodyInfo = NecroBody.GetComponentInChildren<CharacterBody>();

            // The handler adds the prefab whenever the catalog gathers extra entries. It must be
            // subscribed before the catalog initializes.
            BodyCatalog.getAdditionalEntries += list =>
            {
                list.Add(NecroBody);
            };
            // This token is replaced after catalog setup by the BodyCatalog.Init hook below.
            bodyInfo.baseNameToken = "TheNecro";
            bodyInfo.crosshairPrefab = Resources.Load<GameObject>("prefabs/crosshair/smgcrosshair"); //relative to the Resources/ file of the game

            //Adding the survivor to the game

            //Initialize the default structure then drop our prefabs into the struct
            SurvivorDef survivorDef = new SurvivorDef
            {
                bodyPrefab = NecroBody,
                descriptionToken = Environment.NewLine + "The necro is one of SolsaZa creations sent to destroy everything as they wish to be destroyed what they did not expect is how much current necro will bring to thier lab causing alot of troubles" + Environment.NewLine,
                displayPrefab = displayPrefab,
                primaryColor = new Color(0.8039216f, 0.48235294f, 0.84313726f),
                name = "NecrosBody",
                unlockableName = "test"
            };
            //Register the survivor
            SurvivorAPI.AddSurvivor(survivorDef);

            //Edit the body

            On.RoR2.BodyCatalog.Init += (orig) =>
            {
                // orig() must run first, because the body index only exists once the catalog has
                // been built.
                orig();
                int bodyindex = BodyCatalog.FindBodyIndex("NecrosBody");
                var body = BodyCatalog.GetBodyPrefab(bodyindex);
                // This overwrites the token set in Awake, so the final value is "The Necro".
                body.GetComponent<CharacterBody>().baseNameToken = "The Necro";

            };

        }
        // Fills variant 0 of the four families created in Awake. It must run after those families
        // are assigned.
        public void Skills()
        {

            //Primary
            SkillDef primarySkill = ScriptableObject.CreateInstance<SkillDef>();

            //Setting the variables of the skill. Not all of them, just the notable ones

            //This sets the EntityState that is activated when the skill button is pressed
            primarySkill.activationState = new SerializableEntityStateType(typeof(EntityStates.Mage.Weapon.FireLaserbolt));

            //The StateMachine that is affected when using the skill
            primarySkill.activationStateMachineName = "Weapon";

            //Skill related Properties
            primarySkill.baseMaxStock = 1;
            // A zero recharge interval refills the single stock with no wait.
            primarySkill.baseRechargeInterval = 0f;
            primarySkill.beginSkillCooldownOnSkillEnd = true;
            primarySkill.canceledFromSprinting = false;
            primarySkill.fullRestockOnAssign = true;
            primarySkill.interruptPriority = InterruptPriority.Any;
            primarySkill.isBullets = true;
            primarySkill.isCombatSkill = false;
            primarySkill.mustKeyPress = false;
            primarySkill.noSprint = true;
            primarySkill.rechargeStock = 1;
            primarySkill.requiredStock = 1;
            primarySkill.shootDelay = 0.1f;
            primarySkill.stockToConsume = 1;

            //Skill Description displayed in the navbar
            primarySkill.skillDescriptionToken = "shoot beams of electricity";

            //Name that is displayed in the navbar
            primarySkill.skillName = "hands of energy";
            // The same token also names the viewable node below. The icon is taken from the third
            // GenericSkill on MercBody, so it depends on that order.
            primarySkill.skillNameToken = "hands of energy";

            //Icon borrowed from an existing survivor
            primarySkill.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponents<GenericSkill>()[2].skillFamily.defaultSkillDef.icon;

            //Adding the skill to the skilldef to we can use it later
            LoadoutAPI.AddSkillDef(primarySkill);

            //Adding the skill to the body
            SkillLocator skillLocator = NecroBody.GetComponent<SkillLocator>();
            // Reads back the family assigned by reflection in Awake.
            SkillFamily skillFamily = skillLocator.primary.skillFamily;
            // This overwrites the only variant slot, so it is the one selectable primary.
            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primarySkill,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(primarySkill.skillNameToken, false, null)
            };

            //second attak
            SkillDef secondarySkill = ScriptableObject.CreateInstance<SkillDef>();

            //Setting the variables of the skill. Not all of them, just the notable ones

            //This sets the EntityState that is activated when the skill button is pressed
            secondarySkill.activationState = new SerializableEntityStateType(typeof(HandsOfFire));

            //The StateMachine that is affected when using the skill
            secondarySkill.activationStateMachineName = "Weapon";

            //Skill related Properties
            secondarySkill.baseMaxStock = 1;
            // The 4 s cooldown starts when the state ends, because beginSkillCooldownOnSkillEnd is
            // true. The gap between uses is therefore the state duration plus 4 s.
            secondarySkill.baseRechargeInterval = 4f;
            secondarySkill.beginSkillCooldownOnSkillEnd = true;
            secondarySkill.canceledFromSprinting = false;
            secondarySkill.fullRestockOnAssign = true;
            secondarySkill.interruptPriority = InterruptPriority.Any;
            secondarySkill.isBullets = true;
            secondarySkill.isCombatSkill = false;
            secondarySkill.mustKeyPress = false;
            secondarySkill.noSprint = true;
            secondarySkill.rechargeStock = 1;
            secondarySkill.requiredStock = 1;
            secondarySkill.shootDelay = .10f;
            secondarySkill.stockToConsume = 1;

            //Skill Description displayed in the navbar
            secondarySkill.skillDescriptionToken = "Shoots a flaming icing beam that will clutter in your enemys body (gives short time eletrcity buff to all attacks";

            //Name that is displayed in the navbar
            secondarySkill.skillName = "hands of plasma";
            // This token differs from skillName only in letter case.
            secondarySkill.skillNameToken = "Hands of plasma";

            //Icon borrowed from an existing survivor
            secondarySkill.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;

            //Adding the skill to the skilldef to we can use it later
            LoadoutAPI.AddSkillDef(secondarySkill);

            //Adding the skill to the body
            SkillFamily secondarySkillFamily = skillLocator.secondary.skillFamily;
            // Overwrites the only secondary variant.
            secondarySkillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = secondarySkill,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(secondarySkill.skillNameToken, false, null)
            };

            //ghostmode
            SkillDef ghostmodeSkill = ScriptableObject.CreateInstance<SkillDef>();

            //Setting the variables of the skill. Not all of them, just the notable ones

            //This sets the EntityState that is activated when the skill button is pressed
            ghostmodeSkill.activationState = new SerializableEntityStateType(typeof(EntityStates.Commando.CommandoWeapon.CastSmokescreen));

            //The StateMachine that is affected when using the skill
            ghostmodeSkill.activationStateMachineName = "Weapon";

            //Skill related Properties
            ghostmodeSkill.baseMaxStock = 1;
            // Uses Commando's smokescreen state, run on the Weapon machine like the other skills.
            ghostmodeSkill.baseRechargeInterval = 2f;
            ghostmodeSkill.beginSkillCooldownOnSkillEnd = true;
            ghostmodeSkill.canceledFromSprinting = false;
            ghostmodeSkill.fullRestockOnAssign = true;
            ghostmodeSkill.interruptPriority = InterruptPriority.Any;
            ghostmodeSkill.isBullets = true;
            ghostmodeSkill.isCombatSkill = false;
            ghostmodeSkill.mustKeyPress = false;
            ghostmodeSkill.noSprint = true;
            ghostmodeSkill.rechargeStock = 1;
            ghostmodeSkill.requiredStock = 1;
            ghostmodeSkill.shootDelay = 0.5f;
            ghostmodeSkill.stockToConsume = 1;

            //Skill Description displayed in the navbar
            ghostmodeSkill.skillDescriptionToken = "Turns you into a windy ghost for short duration";

            //Name that is displayed in the navbar
            ghostmodeSkill.skillName = "ghosty";
            ghostmodeSkill.skillNameToken = "One With the wind";

            //Icon borrowed from an existing survivor
            ghostmodeSkill.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;

            //Adding the skill to the skilldef to we can use it later
            LoadoutAPI.AddSkillDef(ghostmodeSkill);

            //Adding the skill to the body
            SkillFamily utilitySkillFamily = skillLocator.utility.skillFamily;
            // Overwrites the only utility variant.
            utilitySkillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = ghostmodeSkill,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(ghostmodeSkill.skillNameToken, false, null)
            };

            //ult
            SkillDef ult = ScriptableObject.CreateInstance<SkillDef>();

            //Setting the variables of the skill. Not all of them, just the notable ones

            //This sets the EntityState that is activated when the skill button is pressed
            ult.activationState = new SerializableEntityStateType(typeof(FireLightningBomb));

            //The StateMachine that is affected when using the skill
            ult.activationStateMachineName = "Weapon";

            //Skill related Properties
            ult.baseMaxStock = 1;
            // The special has the shortest cooldown of the recharging skills, 1.5 s, starting
            // after the state ends.
            ult.baseRechargeInterval = 1.5f;
            ult.beginSkillCooldownOnSkillEnd = true;
            ult.canceledFromSprinting = false;
            // This is the only skill that is not fully restocked when it is assigned.
            ult.fullRestockOnAssign = false;
            ult.interruptPriority = InterruptPriority.Any;
            ult.isBullets = true;
            ult.isCombatSkill = false;
            ult.mustKeyPress = false;
            ult.noSprint = true;
            ult.rechargeStock = 1;
            ult.requiredStock = 1;
            ult.shootDelay = 0.30f;
            ult.stockToConsume = 1;

            //Skill Description displayed in the navbar
            ult.skillDescriptionToken = "High risk high reward! lets you summon lightnings around you that give you boost to fire damage (if lightning hits an enemy it will deal LARGE amount of dmg)";

            //Name that is displayed in the navbar
            ult.skillName = "storming";
            ult.skillNameToken = "Climate storm";

            //Icon borrowed from an existing survivor
            ult.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/HuntressBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;

            //Adding the skill to the skilldef to we can use it later
            LoadoutAPI.AddSkillDef(ult);

            //Adding the skill to the body
            SkillFamily specialSkillFamily = skillLocator.special.skillFamily;
            // Overwrites the only special variant.
            specialSkillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = ult,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(ult.skillNameToken, false, null)
            };
        }
    }
}
