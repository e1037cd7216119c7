/*
 * Tracks the player's sushi stock and the ingredient combo that makes more of it, as a scene
 * singleton reached through instance. The combo is a queue of every ingredient type from 0 up to
 * Max. Each correct IngredientUsed call dequeues the head. When only Max is left, a batch is made,
 * the queue is refilled and sushiPerCombo sushi are added, capped at sushiLimit. Begin fills the
 * queue and shows a layout before play, and End hides the layout and empties the queue. Coroutines
 * set clear and wrong for short spans for other code to read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MITETOR.Unity.SushiSlap.GameManagement;
using D = MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;

namespace MITETOR.Unity.SushiSlap.Battle.Sushi
{

	/// <summary>
	/// Inspector-assigned holders for the sushi count label and icon animator; the label may be
	/// left empty, since the sushi setter checks it.
	/// </summary>
	[System.Serializable]
	public class UI
	{

		public UnityEngine.UI.Text sushiCount { get { return _sushiCount; } }
		[SerializeField] private UnityEngine.UI.Text _sushiCount;

		public Animator sushiIcon { get { return _sushiIcon; } }
		[SerializeField] private Animator _sushiIcon;

	}

	public class SushiManager : MonoBehaviour
	{

		#region Singleton
		/// <summary>
		/// Stores the GameObject, not the component, so instance looks SushiManager up on it at
		/// each read and returns null when none is registered.
		/// </summary>
		private static GameObject _instance;

		public static SushiManager instance
		{
			get
			{
				return _instance == null ? null : _instance.GetComponent<SushiManager>();
			}
		}

		/// <summary>
		/// The first instance to wake registers itself and later ones destroy their object; layouts
		/// start hidden and the combo is filled with types 0 through Max, Max last.
		/// </summary>
		private void Awake()
		{
			// Singleton
			if (_instance == null)
			{
				_instance = gameObject;
			}

			else if (instance != this)
			{
				Destroy(gameObject);
			}

			foreach (Transform child in ingredientOrientations)
			{
				child.gameObject.SetActive(false);
			}

			for (int i = 0; i <= (int)Ingredient.Types.Max; i++)
			{
				combo.Enqueue((Ingredient.Types)i);
			}
		}

		private void OnDestroy()
		{
			// Clears the registration only when this object holds it, so destroying a duplicate
			// leaves the first one registered.
			if (_instance == gameObject) _instance = null;
		}
		#endregion

		[SerializeField]
		private int _sushiPerCombo = 3;
		[SerializeField]
		private UI ui;
		[SerializeField]
		private int shuffleFrames = 1;
		[SerializeField]
		private int successFrames = 2;
		[SerializeField]
		private float wrongTime = 2.0f;
		[SerializeField]
		private Transform[] ingredientOrientations = new Transform[0];
		/// <summary>
		/// -1 means no layout has been shown yet.
		/// </summary>
		private int _orientation = -1;

		private TutorialManager tutorial
		{
			get
			{
				return TutorialManager.instance;
			}
		}

		public bool clear { get; private set; }
		/// <summary>
		/// Reads the queue head, so the combo must be non-empty; Queue.Peek throws on an empty
		/// queue, as after End.
		/// </summary>
		public Ingredient.Types current { get { return combo.Peek(); } }
		public bool firstSushi { get; private set; }
		public bool maxed { get; private set; }
		public int sushiPerCombo { get { return _sushiPerCombo; } }
		public bool wrong { get; private set; }

		public int orientation
		{
			get
			{
				return _orientation;
			}

			// Shows the layout at value after hiding the previous one; before the first sushi only
			// child 0 stays visible, and IngredientUsed reveals later children one by one.
			set
			{
				if (_orientation >= 0 && _orientation <= ingredientOrientations.Length)
				{
					ingredientOrientations[_orientation].gameObject.SetActive(false);
				}

				print(_orientation);

				_orientation = value;
				ingredientOrientations[_orientation].gameObject.SetActive(true);

				if (!firstSushi)
				{
					for (int i = 1; i < ingredientOrientations[_orientation].childCount; ++i)
					{
						ingredientOrientations[_orientation].GetChild(i).gameObject.SetActive(false);
					}
				}
			}
		}

		// Easier access
		#region Properties
		public D.SushiMaker sushiMaker
		{
			get
			{
				return D.SushiMaker.instance;
			}
		}

		public Manager sceneManager
		{
			get
			{
				if (_sceneManager == null)
				{
					_sceneManager = FindObjectOfType<Manager>();
				}

				return _sceneManager;
			}
		}
		private Manager _sceneManager;
		#endregion

		#region Weapon Saliva
		// Sushi
		public int sushi
		{
			get
			{
				return _sushi;
			}

			// Keeps the on-screen count in step with every assignment, including those from
			// AddSushi, RemoveSushi and ClearSushi.
			set
			{
				if (ui.sushiCount != null)
					ui.sushiCount.text = value.ToString();
				
				_sushi = value;
			}
		}

		private int _sushi;
		public int sushiLimit = 15;

		/// <summary>
		/// The head is the ingredient expected next; Max stays queued as the end marker.
		/// </summary>
		public Queue<Ingredient.Types> combo = new Queue<Ingredient.Types>();
		#endregion

		#region Behaviour
		// Methods
		private void ResetCombo()
		{
			// End the sushi stage once the first sushi has been made
			if (firstSushi)
			{
				sceneManager.EndStage(Manager.Stages.Sushi);
			}

			combo.Clear();
			// Rebuilds the full 0..Max order, both after a finished combo and after a wrong
			// ingredient.
			for (int i = 0; i <= (int)Ingredient.Types.Max; ++i)
			{
				combo.Enqueue((Ingredient.Types)i);
			}
		}

		private void SushiMade()
		{
			// Starts the clear window before refilling; AddSushi's returned surplus is not used
			// here.
			StartCoroutine(SuccessBuffer(successFrames));
			ResetCombo();
			AddSushi(sushiPerCombo);
		}

		public void Begin()
		{
			// Adds a full set of types when fewer than Max entries are queued, as after End
			// empties the combo, then picks a random layout.
			if (combo.Count < (int)Ingredient.Types.Max)
			{
				for (int i = 0; i <= (int)Ingredient.Types.Max; i++)
				{
					combo.Enqueue((Ingredient.Types)i);
				}
			}

			orientation = Random.Range(0, ingredientOrientations.Length);
		}

		public void End()
		{
			ingredientOrientations[orientation].gameObject.SetActive(false);
			combo.Clear();
			firstSushi = false;
		}

		/// <summary>
		/// Returns how many sushi did not fit. Example: sushi 14, amount 3, limit 15 gives surplus
		/// 2 and sushi 15; with triggerSurplus the pancallo challenge is incremented and maxed set.
		/// </summary>
		public int AddSushi(int amount = 1, bool triggerSurplus = true)
		{
			if (sushi + amount > sushiLimit)
			{
				int surplus = sushi + amount - sushiLimit;
				sushi = sushiLimit;
				
				//Add break down score
				MITETOR.Unity.SushiSlap.Breakdown.BreakdownData.instance.AddScore(MITETOR.Unity.SushiSlap.Breakdown.ActionTypes.MadeExcessSushi);
				
				if (triggerSurplus)
				{
					ChallengeTracker.instance.pancallo.Increment();
					maxed = true;
				}

				return surplus;
			}
			else
			{
				// Add break down score
				MITETOR.Unity.SushiSlap.Breakdown.BreakdownData.instance.AddScore(MITETOR.Unity.SushiSlap.Breakdown.ActionTypes.MadeSushi);
				
				sushi += amount;

				if (tutorial != null &&
				(tutorial.stage == TutorialManager.TutorialStage.Intro))
				{
					tutorial.ConfirmEndOfIntro();
				}

				return 0;
			}
		}

		/// <summary>
		/// Example: 3 sushi, 2 targets and a slap in progress give 3-2-1 = 0, so the result is
		/// false unless the piranha is armed or the enemy is frozen.
		/// </summary>
		public bool CanISlap(int numberOfCurrentTentacleTargets,
			bool isTentacleSlapping, bool isEnemyFrozen)
		{
			bool manualSlapUsed =
				D.Piranha.Armed ||
				isEnemyFrozen ||
				(sushi - numberOfCurrentTentacleTargets - (isTentacleSlapping ? 1 : 0)) > 0;
			return manualSlapUsed;
		}

		public void ClearSushi()
		{
			//Subtract sushi
			sushi = 0;
		}

		/// <summary>
		/// A wrong ingredient counts only after the first sushi and only when it lies later in the
		/// enum than the expected one; earlier ones are ignored.
		/// </summary>
		public void IngredientUsed(Ingredient.Types ingredient)
		{
			// Check if we used the right ingredient
			if (ingredient == current)
			{
				combo.Dequeue();

				// Combo completed
				if (current == Ingredient.Types.Max)
				{
					if (!firstSushi)
						firstSushi = true;
					SushiMade();
				}
				else if (!firstSushi)
				{
					ingredientOrientations[orientation].GetChild((int)current).gameObject.SetActive(true);
				}
			}
			else
			{
				// Wrong ingredient used ahead of the current one
				if (firstSushi && ingredient > current)
				{
					StartCoroutine(IndicateWrong());
					ResetCombo();
				}
			}
		}

		// return false if eaten
		public bool RemoveSushi(int amount = 1)
		{
			if (sushi - amount > 0)
			{
				sushi -= amount;
				return true;
			}
			//Subtract sushi
			sushi = 0;

			if (tutorial != null)
			{
				tutorial.ConfirmEndOfSlap(false, true);
			}

			if (sushiMaker != null)
				sushiMaker.GiveSushi(this);

			return false;
		}

		public void SetIngredientsCleared(bool value)
		{
			clear = value;
		}

		// Animation
		private IEnumerator IndicateWrong()
		{
			wrong = true;
			yield return new WaitForSeconds(wrongTime);
			wrong = false;

			StartCoroutine(ShuffleIngredients());
		}

		private IEnumerator SuccessBuffer(int frames)
		{
			clear = true;
			// Multiplies by the current frame's deltaTime to approximate a frame count, so the
			// real wait varies with frame rate.
			yield return new WaitForSeconds(frames * Time.deltaTime);
			clear = false;
		}

		private IEnumerator ShuffleIngredients()
		{
			// clear stays true across both waits around the layout change.
			clear = true;
			yield return new WaitForSeconds(shuffleFrames * Time.deltaTime);

			orientation = Random.Range(0, ingredientOrientations.Length);
			yield return new WaitForSeconds(shuffleFrames * Time.deltaTime);

			clear = false;
		}
		#endregion

	}
}
