// Does the host's part: loads the plugin as BepInEx does, starts the body catalog as the game does,
// shows the character select, then uses the skills named on the command line
using System;
using System.Linq;
using EntityStates;
using NecrosP;
using R2API;
using RoR2;
using RoR2.Skills;
using UnityEngine;

// Init runs only the hooks present when it is called, and AddComponent runs Necro's Awake at once,
// so the plugin is loaded first.
new GameObject("BepInEx").AddComponent<Necro>();
BodyCatalog.Init();

foreach (SurvivorDef survivor in SurvivorAPI.survivorDefs)
{
    CharacterBody stats = survivor.bodyPrefab.GetComponent<CharacterBody>();
    Console.WriteLine($"{stats.baseNameToken}: health {stats.baseMaxHealth}, damage {stats.baseDamage}");
    Console.WriteLine(survivor.descriptionToken.Trim());
    foreach (GenericSkill skill in survivor.bodyPrefab.GetComponents<GenericSkill>())
    {
        // The family's first variant, the one chosen by default.
        SkillDef skillDef = skill.skillFamily.defaultSkillDef;
        Console.WriteLine($"  {skillDef.skillNameToken}: {skillDef.skillDescriptionToken}");
    }
}

// FindBodyIndex gives -1 for an unknown name, and GetBodyPrefab gives null for that index.
GameObject body = BodyCatalog.GetBodyPrefab(BodyCatalog.FindBodyIndex("NecrosBody"));
CharacterBody characterBody = body.GetComponent<CharacterBody>();
SkillLocator locator = body.GetComponent<SkillLocator>();
EntityStateMachine weapon = body.GetComponents<EntityStateMachine>().First(m => m.customName == "Weapon");
foreach (string word in args)
{
    // Any other word gives null and is reported without using a skill.
    GenericSkill slot = word == "primary" ? locator.primary : word == "secondary" ? locator.secondary : word == "utility" ? locator.utility : word == "special" ? locator.special : null;
    if (slot == null)
    {
        Console.WriteLine($"{word}: no such skill slot");
        continue;
    }
    // The attack and buff lists are static, so their lengths now mark where this skill's entries
    // begin.
    int fired = BulletAttack.fired.Count, buffed = characterBody.timedBuffs.Count;
    slot.Execute();
    Console.WriteLine($"{word}: entered {weapon.state.GetType().Name}");
    // Ticked as the game does, for at most three seconds
    int ticks = 0;
    // The cap is about 150 ticks of 0.02 s, and a state that never goes back to Idle stops there
    // and is reported as still running.
    while (!(weapon.state is Idle) && ticks * Time.fixedDeltaTime < 3f)
    {
        weapon.FixedUpdate();
        ticks++;
    }
    foreach (BulletAttack attack in BulletAttack.fired.Skip(fired))
    {
        Console.WriteLine($"  fired {attack.bulletCount} bullets of {attack.damage} damage over {attack.maxDistance}");
    }
    foreach (var (buff, duration) in characterBody.timedBuffs.Skip(buffed))
    {
        Console.WriteLine($"  buff {buff} for {duration} s");
    }
    // The time is ticks times the fixed step, so 17 ticks print 0.34 s.
    Console.WriteLine(weapon.state is Idle ? $"  back to main after {ticks * Time.fixedDeltaTime:0.00} s" : "  still running");
}
