/*
 * A project asset, created from the editor menu, that groups three sprites named download, pause
 * and deprecated.
 */
using UnityEngine;

namespace App.Presentation.BadgesComponents
{
	[CreateAssetMenu(fileName = "ProgressButtonsIconBundle", menuName = "Custom/ProgressButtonsIconBundle", order = 1)]
	public class ProgressButtonsIconBundle:ScriptableObject
	{
		public Sprite download;
		public Sprite pause;
		public Sprite deprecated;
	}
}
