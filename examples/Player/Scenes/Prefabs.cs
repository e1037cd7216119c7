// The battle's prefabs at the Resources paths the code loads: Enemies/<name> for every enemy the
// waves use and the Geist's clone; Waves/Wave (0)..Waves/Wave (15), whose enemy counts and beat
// come from the campaign table in Battle/Modes/Campaign/WaveController.cs (wave i as seed i + 1),
// with every enemy that its EnemyIntros introduces at an index <= i added at its count in the first
// seed that holds it, so no enemy comes before its intro and each comes from its intro on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Spawning;
using Spine.Unity;
using BreakdownData = MITETOR.Unity.SushiSlap.Breakdown.BreakdownData;
using CampaignWaveController = MITETOR.Unity.SushiSlap.Battle.Modes.Campaign.WaveController;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>Every enemy prefab the waves and the spawner load, by its Resources name.</summary>
		public static readonly string[] EnemyNames = { "Enemy Normal 1", "Enemy Normal 2", "Enemy Fast 2", "Enemy Turtle",
			"Enemy Crocodile", "Enemy Walrus", "Enemy Big 1", "Enemy Geist", "Enemy Shifter" };

		static void RegisterBattlePrefabs()
		{
			EnemyPrefab<Enemy>("Enemy Normal 1", EnemyType.Normal, health: 1, speed: 2, steal: 1, attack: 1);
			EnemyPrefab<Enemy>("Enemy Normal 2", EnemyType.Normal, health: 2, speed: 2, steal: 1, attack: 1);
			EnemyPrefab<Enemy>("Enemy Fast 2", EnemyType.Eel, health: 1, speed: 3, steal: 1, attack: 1);
			EnemyPrefab<Enemy>("Enemy Turtle", EnemyType.Turtle, health: 3, speed: 1.2f, steal: 2, attack: 1);
			EnemyPrefab<Enemy>("Enemy Crocodile", EnemyType.Crocodile, health: 2, speed: 2, steal: 2, attack: 1);
			EnemyPrefab<Enemy>("Enemy Walrus", EnemyType.Walrus, health: 4, speed: 1.2f, steal: 3, attack: 1);
			EnemyPrefab<Enemy>("Enemy Big 1", EnemyType.Shark, health: 3, speed: 1.5f, steal: 2, attack: 2);
			EnemyPrefab<Geist>("Enemy Geist", EnemyType.Geist, health: 1, speed: 2, steal: 1, attack: 1);
			EnemyPrefab<Shifter>("Enemy Shifter", EnemyType.Shifter, health: 2, speed: 1.5f, steal: 1, attack: 1);
			EnemyPrefab<GeistClone>(Geist.ClonePrefabName, EnemyType.GeistClone, health: 1, speed: 1, steal: 0, attack: 1);

			for (int wave = 0; wave <= Spawner.MaxWaveIndex; wave++) WavePrefab(wave, wave + 1);
		}

		/// <summary>The campaign controller's own table for a seed: its beat (base 1 s) and the counts it puts in its rig.</summary>
		static (float beat, Dictionary<string, int> counts) CampaignWave(int seed)
		{
			var controller = new CampaignWaveController();
			Set(controller, "baseSpawnRate", 1f);
			Set(controller, "breakdown", new BreakdownData());
			controller.Initialize(seed);
			var rig = (Rig<string>)typeof(WaveController).GetField("enemies", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
			int[] sizes = rig.GetSizes();
			var counts = new Dictionary<string, int>();
			foreach (string name in EnemyNames) if (rig.IndexOf(name) >= 0) counts[name] = sizes[rig.IndexOf(name)];
			return (controller.beat, counts);
		}

		static void EnemyPrefab<T>(string name, EnemyType type, float health, float speed, int steal, int attack) where T : Enemy
		{
			Engine.RegisterPrefab("Enemies/" + name, () =>
			{
				GameObject enemy = Obj(name);
				enemy.tag = "Enemy";
				enemy.layer = Layer("Enemy");
				Box(enemy, 1, 1, trigger: true);
				Add<Rigidbody2D>(enemy, "isKinematic", true);
				GameObject coldBreath = Obj("Cold Breath", enemy, 0.4f, 0.2f), ice = Obj("Ice", enemy), fire = Obj("Fire", enemy);
				Add<ParticleSystem>(coldBreath);
				Add<PowerupInteraction>(enemy, "coldBreaths", new[] { coldBreath }, "ice", ice, "fire", fire);
				GameObject image = Obj("Image", enemy);
				GameObject slapIndicator = Obj("Slap Indicator", enemy, 0, 0.7f);
				Add<T>(enemy, "_EnemyType", type, "InitialHealth", health, "InitialSpeed", speed, "InitialSushiSteal", steal, "InitialAttack", attack,
					"renderer", Add<SpriteRenderer>(image), "spineAnimator", Add<SkeletonAnimation>(image),
					"deathAnimator", Add<Animator>(image), "deathAnimationClips", Clips(name + " Death", 3, 0.5f),
					"slapIndicator", slapIndicator, "slapIndicatorAnimation", Clip("Slap Indicator", 0.3f),
					"carriedTentacle", Obj("Carried Tentacle", enemy, 0, -0.5f));
				return enemy;
			});
		}

		/// <summary>A Wave whose WaveInfo (an internal struct of the game) holds the counts and beat of the campaign table's seed.</summary>
		static void WavePrefab(int index, int seed)
		{
			var (beat, counts) = CampaignWave(seed);
			// The Wave's own names of its other enemies, by type.
			var names = (IDictionary<EnemyType, string>)typeof(Wave).GetProperty("enemyTypes", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			for (int intro = 0; intro <= index; intro++)
			{
				EnemyType introduced = CampaignWaveController.EnemyIntros[intro];
				if (introduced == EnemyType.Max || counts.ContainsKey(names[introduced])) continue;
				int first = seed, count;
				while (!CampaignWave(++first).counts.TryGetValue(names[introduced], out count)) { }
				counts[names[introduced]] = count;
			}
			Engine.RegisterPrefab("Waves/Wave (" + index + ")", () =>
			{
				GameObject wave = Obj("Wave (" + index + ")");
				Type infoType = typeof(Wave).GetNestedType("WaveInfo", System.Reflection.BindingFlags.NonPublic);
				Type distributionType = typeof(Wave).GetNestedType("EnemyDistributions", System.Reflection.BindingFlags.NonPublic);
				var others = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(distributionType));
				foreach (var (type, name) in names)
				{
					if (!counts.TryGetValue(name, out int count)) continue;
					object distribution = Activator.CreateInstance(distributionType);
					Set(distribution, "_enemyType", type);
					Set(distribution, "_count", count);
					others.Add(distribution);
				}
				object info = Activator.CreateInstance(infoType);
				Set(info, "_index", index);
				Set(info, "_name", wave.name);
				Set(info, "_beat", beat);
				Set(info, "_normalEnemy1Count", counts.GetValueOrDefault("Enemy Normal 1"));
				Set(info, "_normalEnemy2Count", counts.GetValueOrDefault("Enemy Normal 2"));
				Set(info, "_otherEnemyDistributions", others);
				Add<Wave>(wave, "waveInfo", info);
				return wave;
			});
		}
	}
}
