/*
 * Callbacks for pointer enter, stay and exit, the first two receiving position and normal.
 */
using UnityEngine;

namespace UiKit.WorldHighlighting {
  public interface IWorldHighlightingObject {
    void OnPointerEnter(Vector3 position, Vector3 normal);
    void OnPointerStay(Vector3 position, Vector3 normal);
    void OnPointerExit();
  }
}
