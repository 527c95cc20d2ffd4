/*
 * Moves the single ViveRaycaster under the left or right controller transform, sets its role to
 * that hand, and records the target so IsAttachedTo can report which one is active.
 */
using HTC.UnityPlugin.Vive;
using UnityEngine;

namespace App.Gateways.TourLauncher.Vr
{
	public class PointerAttacher : MonoBehaviour
	{
		[SerializeField]
		Transform left;
		[SerializeField]
		Transform right;
		[SerializeField]
		ViveRaycaster caster;

		private static readonly ViveRoleProperty leftRole = ViveRoleProperty.New(HandRole.LeftHand);
		private static readonly ViveRoleProperty rightRole = ViveRoleProperty.New(HandRole.RightHand);

		private Transform attachTarget;

		public bool IsAttachedTo(Transform trg)
		{
			return attachTarget == trg;
		}

		public void AttachToLeft()
		{
			Attach(caster, left, leftRole);
			attachTarget = left;
		}

		public void AttachToRight()
		{
			Attach(caster, right, rightRole);
			attachTarget = right;
		}

		private static void Attach(ViveRaycaster caster, Transform controller, ViveRoleProperty role)
		{
			// worldPositionStays false keeps the caster's local pose, so it follows the controller
			// with its own offset.
			caster.transform.SetParent(controller, false);
			caster.viveRole.Set(role);
		}
	}
}
