/*
 * Abstract base for pooled badges; pointer-down events come from the inherited trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace App.Presentation.BadgesComponents
{
    public abstract class BadgeView : ObservablePointerDownTrigger
    {
    }
}
