/*
 * Holds the player's three shape components, found under the Shapes child, and switches which one
 * is current. It also runs the timed fixed-spikes power-up: OnSpikesFixed forces the circle shape,
 * sets FixedSpikes, counts down on the game UI and clears the flag ten seconds later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using nope.ld35.scenario;
using nope.ld35.ui;

namespace nope.ld35.character.player
{
	public class ShapeController : MonoBehaviour
	{
		public enum SHAPES
		{
			CIRCLE, SQUARE, RHOMBOID
		}

		public Shape CurrentShape { get; protected set; }

		public Dictionary<SHAPES,Shape> Shapes { get; private set; }

		public bool FixedSpikes { get; private set; }

		private void Awake()
		{
			Shapes = new Dictionary<SHAPES, Shape>();
			Shapes.Add( SHAPES.CIRCLE, transform.FindChild("Shapes/Circle").GetComponent<ShapeCircle>() );
			Shapes.Add( SHAPES.SQUARE, transform.FindChild("Shapes/Square").GetComponent<ShapeSquare>() );
			Shapes.Add( SHAPES.RHOMBOID, transform.FindChild("Shapes/Rhomboid").GetComponent<ShapeRhomboid>() );
		}
	
		private void Start()
		{
			FixedSpikes = false;
			SetShape( SHAPES.CIRCLE );
		}
	
		public void SetShape( SHAPES newShape )
		{
			// Asking for the shape that is already current does nothing, so Show and Hide are not
			// repeated.
			if( CurrentShape != null && CurrentShape.Type == newShape )
				return;

			// The new shape is shown first and receives the outgoing shape, which is still current
			// and not yet hidden (null on the first call).
			Shapes[newShape].Show(CurrentShape);

			if( CurrentShape != null )
			{
				CurrentShape.Hide();
			}

			CurrentShape = Shapes[newShape];
		}

		private void OnSpikesFixed()
		{
			// Stopping every coroutine on this component restarts the countdown when spikes are
			// picked up again while active, so two timers never overlap.
			StopAllCoroutines();
			StartCoroutine(RutineSpikesFixed());
		}

		protected IEnumerator RutineSpikesFixed()
		{
			FixedSpikes = true;

			if( CurrentShape != null && CurrentShape.Type == SHAPES.CIRCLE )
			{
				(CurrentShape as ShapeCircle).UseFixedSpikes();
			}
			else
			{
				SetShape( SHAPES.CIRCLE );
			}

			// Five quiet seconds, then one notification per second, so SPIKES OUT arrives ten
			// seconds after the pickup.
			yield return new WaitForSeconds(5);
			GameUIController.Instance.Notificate("SPIKES - 5");
			yield return new WaitForSeconds(1);
			GameUIController.Instance.Notificate("SPIKES - 4");
			yield return new WaitForSeconds(1);
			GameUIController.Instance.Notificate("SPIKES - 3");
			yield return new WaitForSeconds(1);
			GameUIController.Instance.Notificate("SPIKES - 2");
			yield return new WaitForSeconds(1);
			GameUIController.Instance.Notificate("SPIKES - 1");
			yield return new WaitForSeconds(1);
			GameUIController.Instance.Notificate("SPIKES OUT");

			FixedSpikes = false;

			// If the player has switched to another shape in the meantime, nothing is hidden here.
			if( CurrentShape != null && CurrentShape.Type == SHAPES.CIRCLE )
			{
				(CurrentShape as ShapeCircle).HideFixedSpikes();
			}
		}
	}
}
