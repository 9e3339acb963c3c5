/*
 * Drives a scripted run: Awake makes sure Jump, Boost and Glider items exist and puts them in
 * action slots 0 to 2, and Update follows the Game's state machine. On any state change it resets
 * a timer and shows only the first object of each timed list; entering Racing also starts the
 * music and restarts the start particle effects. While racing, the timer advances, and each list
 * swaps to whichever object's EnableTime was just passed, switching the biome to that entry's
 * terrain.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Zenvelin.SBR2
{
	public class Trailer1 : MonoBehaviour
	{
		public AudioSource Music;

		public BiomeManagerInLevel BiomeManager;

		public GameObject StartEffects;

		public List<TimeToGo> TimedObjects;
		
		public List<TimeToGo> TimedObjects2;

		[System.Serializable]
		public class TimeToGo
		{
			public TerrainType TerrainType;
			public float EnableTime;
			public float DisableTime = -1;
			public GameObject GameObject;
		}

		protected Game game;
		public Game Game
		{
			get
			{
				if(game == null)
				{
					game = MinoLor.Utils.FindObjectInAllLoadedScenes<Game>();
				}
				return game;
			}
		}

		protected Game.GameState prevState;

		public void Awake()
		{
			game = MinoLor.Utils.FindObjectInAllLoadedScenes<Game>();

			var inventory = game.Inventory;
			if(!inventory.HasMechanic(Mechanic.Jump))
			{
				inventory.AddNewItem(ItemFactory.Instance.CreateItem(Mechanic.Jump, ItemQuality.Common, 1, 0, 1, true, null));
			}
			if(!inventory.HasMechanic(Mechanic.Boost))
			{
				inventory.AddNewItem(ItemFactory.Instance.CreateItem(Mechanic.Boost, ItemQuality.Common, 1, 0, 1, true, null));
			}		
			if(!inventory.HasMechanic(Mechanic.Glider))
			{
				inventory.AddNewItem(ItemFactory.Instance.CreateItem(Mechanic.Glider, ItemQuality.Common, 1, 0, 1, true, null));
			}

			game.Inventory.SetItemInSlot(SlotCategory.Action0, game.Inventory.GetFirstItemWithMechanic(Mechanic.Boost));
			game.Inventory.SetItemInSlot(SlotCategory.Action1, game.Inventory.GetFirstItemWithMechanic(Mechanic.Jump));
			game.Inventory.SetItemInSlot(SlotCategory.Action2, game.Inventory.GetFirstItemWithMechanic(Mechanic.Glider));
		}

		protected float time = 0f;
		public void Update()
		{
			var state = Game.StateMachine.State;

			if(state != prevState)
			{
				prevState = state;

				if(state == Game.GameState.Racing)
				{
					Music.Play();
					StartEffects.gameObject.SetActive(true);
					var particles = StartEffects.GetComponentsInChildren<ParticleSystem>();
					foreach(var p in particles)
					{
						p.Stop();
						p.Play();
					}
				}

				// Runs on every state change, not only on entering Racing, so leaving the race
				// also resets both lists.
				time = 0f;
				// go to start
				InitGoSwap(TimedObjects, true);
				InitGoSwap(TimedObjects2);
			}
			else
			{
				if(state == Game.GameState.Racing)
				{
					var prevTime = time;
					// Unscaled time keeps the schedule independent of Time.timeScale.
					time += Time.unscaledDeltaTime;

					UpdateGoSwap(prevTime, TimedObjects);
					UpdateGoSwap(prevTime, TimedObjects2);
				}
			}
		}

		private void UpdateGoSwap(float prevTime, List<TimeToGo> timedObjects)
		{
			GameObject activatedObj = null;
			foreach (var tto in timedObjects)
			{
				// An entry fires once, in the frame where the timer crosses its EnableTime;
				// entries with EnableTime of zero or less never fire and can only be shown by
				// InitGoSwap.
				if(!tto.GameObject.activeSelf && tto.EnableTime > 0 && tto.EnableTime > prevTime && tto.EnableTime <= time)
				{
					tto.GameObject.SetActive(true);
					activatedObj = tto.GameObject;
					BiomeManager.ChangeBiomeTo((BiomeType)tto.TerrainType);
				}
			}

			// deactivate rest after
			if(activatedObj != null)
			{
				foreach (var other in timedObjects)
				{
					if(other.GameObject != activatedObj)
					{
						other.GameObject.SetActive(false);
					}
				}
			}
		}

		private void InitGoSwap(List<TimeToGo> timedObjects, bool changeBiome=false)
		{
			// Needs a non-empty list; only TimedObjects passes changeBiome, so TimedObjects2 does
			// not set the biome at reset.
			timedObjects[0].GameObject.SetActive(true);
			if(changeBiome)
				BiomeManager.ChangeBiomeTo((BiomeType)timedObjects[0].TerrainType);

			foreach (var tto in timedObjects)
			{
				if(tto.GameObject != timedObjects[0].GameObject)
				{
					tto.GameObject.SetActive(false);
				}
			}
		}
	}
}
