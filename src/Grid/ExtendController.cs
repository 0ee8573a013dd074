/*
 * Plays the visual, camera and sound sequence for a user's area getting bigger. HandleEvent takes
 * EXTEND events. In multiplayer it only flashes ground effects and particles over the area, then
 * releases the effects one second later. In single play, Shot stores the four corners of the new
 * area and picks a direction by comparing the old and new rectangles. The Process coroutine then
 * locks the UI, moves and zooms the camera, and spawns lines, bulldozers and a production object.
 * Once that object reports completion, it fades everything, restores the zoom, cleans up and
 * unlocks. The effects list is shared by GridEffect, the colour callbacks and
 * OnCompleteFinalFlash, which returns the effects to facade.effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using President.Tweening;
using President.Models;

using President.Grid;

namespace President.Grid
{
	public class ExtendController : UserEventHandler
	{
		[SerializeField]
		ParticleSystem m_extendParticle;
		/// <summary>
		/// Created in Awake and used by EmitParticles, so Awake must run before any EXTEND event
		/// arrives.
		/// </summary>
		ParticleSystem m_extendParticleInstance;

		[SerializeField]
		Material m_fieldLineMaterial;

		[SerializeField]
		ExtendBulldozer bulldozer;
		/// <summary>
		/// Filled in Process and emptied only by Cleanup after each object is destroyed.
		/// </summary>
		List<ExtendBulldozer> bulldozers = new List<ExtendBulldozer>();

		/// <summary>
		/// Corners of the new area in world space, set by Shot in the order (x,y), (maxX,y),
		/// (maxX,maxY), (x,maxY). The direction helpers index this order, and every bulldozer
		/// receives this same array in Setup.
		/// </summary>
		Vector3[] basePositions = new Vector3[]
        {
            Vector3.zero,
            Vector3.zero,
            Vector3.zero,
            Vector3.zero,
        };

		[SerializeField]
		ExtendLine line;
		/// <summary>
		/// Index 0 is anchored top-left and moves at velocity 2, index 1 bottom-left at -2.
		/// Complete and Cleanup expect both to exist.
		/// </summary>
		ExtendLine[] lines = new ExtendLine[2];

		[SerializeField]
		ExtendProduction extendProduction;
		ExtendProduction extendProductionInstance;

		/// <summary>
		/// Collects ground effects from every GridEffect call until OnCompleteFinalFlash discards
		/// them all.
		/// </summary>
		List<GroundEffect> effects = new List<GroundEffect>();

		/// <summary>
		/// Zoom level before the sequence, restored when the production completes.
		/// </summary>
		float keepZoomValue;

		public Material fieldLineMaterial
		{
			get
			{
				return m_fieldLineMaterial;
			}
		}

		/// <summary>
		/// Set in Shot before Process starts; all corner and angle helpers read it.
		/// </summary>
		Direction direction;

		public override bool handleAllUsers
		{
			get
			{
				return Session.current.isMulti;
			}
		}

		/// <summary>
		/// The event parameter is cast to FreeArea in multiplayer and to RectArea otherwise; other
		/// event types are ignored.
		/// </summary>
		public override void HandleEvent(UserModel.Event evt)
		{
			if(evt.type == UserModel.EventType.EXTEND)
			{
				if(Session.current.isMulti)
				{
					ShotMulti((FreeArea)evt.param);
				}
				else
				{
					Shot((RectArea)evt.param);
				}
			}
		}
        void Awake()
        {
            m_extendParticleInstance = Instantiate(m_extendParticle) as ParticleSystem;
            m_extendParticleInstance.transform.parent = transform;
        }

		/// <summary>
		/// No camera movement and no UI lock here. The 0.5 s fade in GridEffect ends before the 1 s
		/// cleanup releases the effects.
		/// </summary>
		void ShotMulti(FreeArea past)
		{
			SoundManager.Instance.PlaySE("117_e_expansion_end");

			EmitParticles(past);
			this.GridEffect(past);

			StartCoroutine(DelayMultiCleanup(1f));
			// Discard effect.
		}

		IEnumerator DelayMultiCleanup(float time)
		{
			yield return new WaitForSeconds(time);
			
			OnCompleteFinalFlash();
		}

		void Shot(RectArea past)
		{
			// In friend view only the lines are refreshed, with no animation.
			if(facade.session.isFriendView)
			{
				facade.UpdateLines();
				return;
			}

			// range is the area after extension, while past is the area before it.
			var area = facade.currentUser.area.range;

			basePositions[0] = GridFacade.GridToWorld(new Vector2(area.x, area.y));
			basePositions[1] = GridFacade.GridToWorld(new Vector2(area.maxX, area.y));
			basePositions[2] = GridFacade.GridToWorld(new Vector2(area.maxX, area.maxY));
			basePositions[3] = GridFacade.GridToWorld(new Vector2(area.x, area.maxY));


			// All four corners get the same z offset of 2900.
			basePositions[0].z += 2900;
			basePositions[1].z += 2900;
			basePositions[2].z += 2900;
			basePositions[3].z += 2900;

			keepZoomValue = gridCamera.zoomValue;

			direction = GetExtendDirection(past, area);

			StartCoroutine(Process(past));
		}
		
		/// <summary>
		/// Tests run in order and the first match wins. Example: before (x0,y0,w10,h10) and after
		/// (x0,y0,w20,h10) fails the first test (y is not smaller) and matches the second, giving
		/// UR. If nothing grew, no test matches and the result is UL.
		/// </summary>
		Direction GetExtendDirection(RectArea before, RectArea after)
		{
			if(before.y > after.y && before.height < after.height)
				return Direction.UL;
			
			if(before.x == after.x && before.width < after.width)
				return Direction.UR;

			if(before.x > after.x && before.width < after.width)
				return Direction.BL;

			if(before.y == after.y && before.height < after.height)
				return Direction.BR;
			
			return Direction.UL;
		}

		/// <summary>
		/// UL starts at corner 0, UR at 1, BL at 3 and BR at 2; any other value gives corner 2.
		/// </summary>
		Vector3 GetCameraStartPosition()
		{
			switch(direction)
			{
			case Direction.UL:  return basePositions[0];
			case Direction.UR:  return basePositions[1];
			case Direction.BL:  return basePositions[3];
			case Direction.BR:  return basePositions[2];
			}
			
			return basePositions[2];
		}

		/// <summary>
		/// Paired with the start corner this spans one edge of the area: UL 0→1, UR 1→2, BL 3→0, BR
		/// 2→3.
		/// </summary>
		Vector3 GetBulldozerEndPosition()
		{
			switch(direction)
			{
			case Direction.UL:  return basePositions[1];
			case Direction.UR:  return basePositions[2];
			case Direction.BL:  return basePositions[0];
			case Direction.BR:  return basePositions[3];
			}
			
			return basePositions[1];
		}

		/// <summary>
		/// Midpoint of the same edge that GetCameraStartPosition and GetBulldozerEndPosition span.
		/// </summary>
		Vector3 GetCameraEndPosition()
		{
			switch(direction)
			{
			case Direction.UL:  return ((GetCameraStartPosition() + basePositions[1]) * 0.5f);
			case Direction.UR:  return ((GetCameraStartPosition() + basePositions[2]) * 0.5f);
			case Direction.BL:  return ((GetCameraStartPosition() + basePositions[0]) * 0.5f);
			case Direction.BR:  return ((GetCameraStartPosition() + basePositions[3]) * 0.5f);
			}
			
			return ((GetCameraStartPosition() + basePositions[3]) * 0.5f);
		}

		/// <summary>
		/// Timeline: 1.2 s camera setup, lines and first bulldozer, 1 s, production and five more
		/// bulldozers, 0.2 s, a 4 s camera move cut to 3.5 s, completion hooks, 0.5 s, then a 1 s
		/// field-line fade-in.
		/// </summary>
		IEnumerator Process(RectArea past)
		{
			// Lock.
			facade.StartExtend();
			// The UI stays locked until the second callback in Complete runs.
			GameUI.Instance.Lock();

			// Move.
			gridCamera.MoveTo(GetCameraStartPosition(), 1, Methods.easeOutSine);

			// Scaling min;
			gridCamera.ZoomTo(gridCamera.PinchMin, 1f);

			// Waits slightly longer than the 1 s move and zoom so both finish before anything
			// spawns.
			yield return new WaitForSeconds(1.2f);

			// Create Lines.
			{
				lines[0] = Instantiate(line.gameObject).GetComponent<ExtendLine>();
				lines[0].transform.parent = GameUI.Instance.Anchors.LeftTop.transform;
				lines[0].transform.localPosition = new Vector3(0, -30, 0);
				lines[0].transform.localRotation = Quaternion.Euler(0, 180, 0);
				lines[0].transform.localScale = new Vector3(120, 2, 1);
				lines[0].velocity = 2;

				// The line starts fully transparent and fades to 0.8 alpha over 0.5 s.
				lines[0].targetRenderer.material.color = new Color(1, 1, 1, 0);
				iTween.ColorTo(lines[0].targetRenderer.gameObject, iTween.Hash
					(
						"color", new Color(1, 1, 1, 0.8f),
						"time", 0.5f,
						"oncomplete", "OnCompleteEnter"
					));
			}

			{
				lines[1] = Instantiate(line.gameObject).GetComponent<ExtendLine>();
				lines[1].transform.parent = GameUI.Instance.Anchors.LeftBottom.transform;
				lines[1].transform.localPosition = new Vector3(0, 30, 0);
				lines[1].transform.localRotation = Quaternion.Euler(0, 180, 0);
				lines[1].transform.localScale = new Vector3(120, 2, 1);

				lines[1].velocity = -2;

				lines[1].targetRenderer.material.color = new Color(1, 1, 1, 0);
				iTween.ColorTo(lines[1].targetRenderer.gameObject, iTween.Hash
				(
					"color", new Color(1, 1, 1, 0.8f),
					"time", 0.5f,
					"oncomplete", "OnCompleteEnter"
				));
			}

			// Create Bulldozer.
			bulldozers.Add(CreateBulldozer(GetBulldozerPopDeg()));
			// Scaling from zero height to one with easeOutBack makes the bulldozer pop up.
			bulldozers[0].transform.localScale = new Vector3(1, 0, 1);
			iTween.ScaleTo(bulldozers[0].gameObject, iTween.Hash
			               (
				"scale", Vector3.one,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutBack
				));

			yield return new WaitForSeconds(1);

			extendProductionInstance = Instantiate(extendProduction.gameObject).GetComponent<ExtendProduction>();
			extendProductionInstance.transform.parent = GameUI.Instance.Anchors.Center.transform;
			// Starts 400 units right of centre and slides to local x 0 over 2 s.
			extendProductionInstance.transform.localPosition = new Vector3(400, -120, 0);
			extendProductionInstance.transform.localScale = Vector3.one;

			iTween.MoveTo(extendProductionInstance.gameObject, iTween.Hash
			              (
				"x", 0f,
				"islocal", true,
				"time", 2f,
				"easetype", iTween.EaseType.easeOutBack
				));


			// Create Multi.
			int divNum = 6;
			// 90 / 6 gives 15°. The loop adds bulldozers at +15, +30, +45, +60 and +75, so six in
			// total cover a quarter turn; for BR that is 180 to 255.
			float div = 90f / divNum;
			
			int count = 1;
			while(count < divNum)
			{
				int deg = (int)(GetBulldozerPopDeg() + div * count);

				ExtendBulldozer bulldozer = CreateBulldozer(deg);
				bulldozer.transform.localScale = new Vector3(1, 0, 1);
				iTween.ScaleTo(bulldozer.gameObject, iTween.Hash
					(
						"scale", Vector3.one,
						"time", 0.5f,
						"easetype", iTween.EaseType.easeOutBack
					));
				
				bulldozers.Add(bulldozer);
				
				count++;
			}

			// Speed is set only after all six exist, so every bulldozer gets it.
			bulldozers.ForEach(b => b.velocityValue = 200);

			// Start Sound.
			SoundManager.I.PlaySE("116_e_expansion_do");

			yield return new WaitForSeconds(0.2f);


			// Change Camera
			var offset =
						GridFacade.GridToWorld(new Vector2(-3, 3)) -
						GridFacade.GridToWorld(new Vector2(0, 0));

			// Targets the midpoint of the swept edge plus the offset, while zooming to pinchMax
			// over the same 4 s.
			gridCamera.MoveTo((GetCameraStartPosition() + GetBulldozerEndPosition()) * 0.5f + offset, 4, Methods.easeOutSine);

			// Scaling max;
			gridCamera.ZoomTo(gridCamera.pinchMax, 4);

			yield return new WaitForSeconds(3.5f);

			Complete(() =>
			{
				// Only the newly gained cells (current buildable area minus past) get effects and
				// particles.
				var current = facade.currentUser.buildings.buildableArea;
				var added = current.Sub(past);

				GridEffect(added);
				EmitParticles(added);
			
				facade.UpdateLines();
			});

			// The coroutine then waits for the field-line material to fade from transparent to
			// opaque over 1 s.
			yield return new WaitForSeconds(0.5f);

			// ExtendEffect
			yield return this.Tween01()
				.OnUpdate(OnUpdateValue2)
				.Duration(1f)
				.Curve(Methods.easeOutSine)
				.Invoke()
				.instruction;
		}

		/// <summary>
		/// UL is 0°, UR 90°, BR 180° and BL 270°; any other value gives 0.
		/// </summary>
		float GetBulldozerPopDeg()
		{
			switch(direction)
			{
			case Direction.UL:
				return 0;
			case Direction.UR:
				return 90;
			case Direction.BL:
				return 270;
			case Direction.BR:
				return 180;
			}

			return 0;
		}

		/// <summary>
		/// Passes two callbacks to the production. The first runs onComplete, fades both lines to
		/// transparent and shrinks the bulldozers with looping and particles turned off. The second
		/// restores the zoom, cleans up, unlocks the UI and returns the facade to normal.
		/// </summary>
		void Complete(Action onComplete)
		{
			extendProductionInstance.OnComplete(
				()=>
				{
					onComplete();

					// Flash lines.
					iTween.StopByName(lines[0].targetRenderer.gameObject, "loop");
					iTween.StopByName(lines[1].targetRenderer.gameObject, "loop");

					iTween.ColorTo(lines[0].targetRenderer.gameObject,
						iTween.Hash("color", new Color(1, 1, 1, 0), "time", 0.5f));

					iTween.ColorTo(lines[1].targetRenderer.gameObject,
					      iTween.Hash("color", new Color(1, 1, 1, 0), "time", 0.5f));

					bulldozers.ForEach(b => 
						{
							b.isValidLoop = false;
							b.isValidParticle = false;
							iTween.ScaleTo(b.gameObject, iTween.Hash
								(
									"scale", new Vector3(1, 0, 1),
									"time", 0.5f,
									"easetype", iTween.EaseType.easeInBack
								));
						});
				},
				()=>
				{
					gridCamera.ZoomTo(keepZoomValue, 1, Methods.easeOutSine);

					Cleanup();
				
					GameUI.Instance.Unlock();

					facade.StartNormal();
				});
		}

		/// <summary>
		/// Clones the prefab under this object and hands it the angle plus the shared corner array.
		/// </summary>
		ExtendBulldozer CreateBulldozer(float degree)
		{
			ExtendBulldozer instance = Instantiate(bulldozer.gameObject).GetComponent<ExtendBulldozer>();
			instance.transform.parent = transform;
			
			instance.Setup(degree, basePositions);

			return instance;
		}
		
		void EmitParticles(IArea area)
		{
	        // Three particles per cell, each jittered up to ±20 in x and y, moving up at 16–96
	        // with size 2.4–46 and lifetime 2.4–3.2 s.
	        foreach (Vector2 pos in area)
			{
				for (int i = 0; i < 3; i++)
				{
					Vector3 deltaPos = new Vector3(UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(-20f, 20f), 0);
					m_extendParticleInstance.Emit(GridFacade.GridToWorld(pos) + deltaPos, Vector3.up * UnityEngine.Random.Range(16f, 96f), UnityEngine.Random.Range(2.4f, 46f), UnityEngine.Random.Range(2.4f, 3.2f), Color.white);
				}
			}
		}

		void GridEffect(IArea area)
		{
            // Acquires one effect per cell and appends it to effects, then fades every collected
            // effect from opaque to transparent over 0.5 s.
            foreach (Vector2 pos in area)
            {
                GroundEffect effect = facade.effects.Acquire<GroundEffect>(GridEffects.Type.GROUND_EFFECT_FOR_EXTEND);
                effect.Set(pos);

				effects.Add(effect);
            }
			
			iTween.ValueTo(gameObject, iTween.Hash
			               (
				"from", 0f,
				"to", 1f,
				"time", 0.5f,
				"onupdate", "OnUpdateGridColor"
				));
		}

		void OnUpdateGridColor(float value)
		{
			Color col = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), value);
			effects.ForEach(y=>y.color = col);
		}

		void OnUpdateGridColorSin(float value)
		{
			// Alpha follows sin(value·180°): value 0.5 gives sin 90° = 1, so alpha 0.5, and value
			// 1 returns it to 0.
			float deg = value * 180 * Mathf.Deg2Rad;
			float rate = Mathf.Sin(deg);
			Color col = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 0.5f), rate);
			effects.ForEach(x=>x.color = col);
		}

		void OnUpdateValue1(float f)
		{
			fieldLineMaterial.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), f);
		}

		/// <summary>
		/// Changes a shared material, so everything using it changes too.
		/// </summary>
		void OnUpdateValue2(float f)
		{
			fieldLineMaterial.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), f);
		}

		/// <summary>
		/// Starts a 2 s pulse whose completion releases the effects, then immediately destroys the
		/// bulldozers, both lines and the production object if one exists.
		/// </summary>
		void Cleanup()
		{
			// Start flash.
			iTween.ValueTo(gameObject, iTween.Hash
			               (
				"from", 0f,
				"to", 1f,
				"time", 2f,
				"onupdate", "OnUpdateGridColorSin",
				"oncomplete", "OnCompleteFinalFlash"
				));
			
			// Remove Ex bulldozers.
			foreach(var b in bulldozers)
			{
				Destroy(b.gameObject);
			}
			bulldozers.Clear();

			// Remove ex lines.
			{
				Destroy(lines[0].gameObject);
				lines[0] = null;
			}

			{
				Destroy(lines[1].gameObject);
				lines[1] = null;
			}
			if(extendProductionInstance != null)
			{
				Destroy(extendProductionInstance.gameObject);
				extendProductionInstance = null;
			}
		}

		void OnCompleteFinalFlash()
		{
			// Empties the list by requesting discard of each effect, then commits the discards in
			// one step.
			effects.Clear(x=>facade.effects.RequestDiscard(x));
			facade.effects.CommitDiscard();
		}
	}
}
