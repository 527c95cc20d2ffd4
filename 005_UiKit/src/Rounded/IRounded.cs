/*
 * Exposes one read-only Vector4 named R to implementing components.
 */
using UnityEngine;

namespace UiKit.Rounded {
	public interface IRounded {
		Vector4 R { get; }
	}
}
