// The battle's prefabs at the Resources paths the code loads: Enemies/<name> for every enemy the
// waves use and the Geist's clone; Waves/Wave (0)..Waves/Wave (15), whose enemy counts and beat
// come from the campaign table in Battle/Modes/Campaign/WaveController.cs (wave 0 as seed 1).
using System;
using System.Collections;
using System.Collections.Generic;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Spawning;
using Spine.Unity;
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

			// Counts per seed: Normal 1, Normal 2, then the others by type (the table's "Enemy Fast 2" is
			// the Eel, "Enemy Big 1" the Shark). Seeds 2, 4, 8 and 12 are the table's faster waves.
			var E = EnemyType.Eel; var T = EnemyType.Turtle; var C = EnemyType.Crocodile; var W = EnemyType.Walrus; var S = EnemyType.Shark;
			var table = new (int, int, (EnemyType, int)[])[]
			{
				(4, 4, new (EnemyType, int)[0]),                       // seed 1
				(4, 4, new (EnemyType, int)[0]),                       // seed 2
				(5, 5, new[] { (E, 5) }),
				(3, 3, new[] { (E, 9) }),
				(5, 5, new[] { (E, 5), (T, 5) }),                      // seed 5
				(4, 4, new[] { (E, 3), (T, 9) }),
				(5, 5, new[] { (E, 5), (T, 5) }),
				(3, 3, new[] { (E, 5), (T, 5), (C, 9) }),
				(6, 6, new[] { (E, 5), (T, 5), (C, 3) }),
				(3, 3, new[] { (E, 3), (T, 3), (C, 6) }),              // seed 10
				(6, 6, new[] { (E, 7), (T, 7), (C, 6) }),
				(4, 4, new[] { (E, 5), (T, 5), (C, 7) }),
				(6, 6, new[] { (E, 7), (T, 4), (C, 8), (W, 6) }),
				(4, 4, new[] { (E, 8), (T, 2), (C, 8), (S, 6), (W, 12) }),
				(6, 6, new[] { (E, 7), (T, 3), (C, 12), (S, 8), (W, 8) }), // seed 15
			};
			for (int wave = 0; wave <= Spawner.MaxWaveIndex; wave++)
			{
				int seed = Math.Max(wave, 1);
				bool faster = seed == 2 || seed == 4 || seed == 8 || seed == 12;
				const float baseSpawnRate = 1f;
				WavePrefab(wave, baseSpawnRate * (faster ? 0.8f : 1f), table[seed - 1]);
			}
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

		/// <summary>A Wave whose WaveInfo (an internal struct of the game) holds the given counts and beat.</summary>
		static void WavePrefab(int index, float beat, (int normal1, int normal2, (EnemyType type, int count)[] others) counts)
		{
			Engine.RegisterPrefab("Waves/Wave (" + index + ")", () =>
			{
				GameObject wave = Obj("Wave (" + index + ")");
				Type infoType = typeof(Wave).GetNestedType("WaveInfo", System.Reflection.BindingFlags.NonPublic);
				Type distributionType = typeof(Wave).GetNestedType("EnemyDistributions", System.Reflection.BindingFlags.NonPublic);
				var others = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(distributionType));
				foreach (var (type, count) in counts.others)
				{
					object distribution = Activator.CreateInstance(distributionType);
					Set(distribution, "_enemyType", type);
					Set(distribution, "_count", count);
					others.Add(distribution);
				}
				object info = Activator.CreateInstance(infoType);
				Set(info, "_index", index);
				Set(info, "_name", wave.name);
				Set(info, "_beat", beat);
				Set(info, "_normalEnemy1Count", counts.normal1);
				Set(info, "_normalEnemy2Count", counts.normal2);
				Set(info, "_otherEnemyDistributions", others);
				Add<Wave>(wave, "waveInfo", info);
				return wave;
			});
		}
	}
}
