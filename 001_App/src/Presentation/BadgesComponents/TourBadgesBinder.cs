/*
 * Fills and clears a tour badge from a payload. It also binds and unbinds the TourStatusBadge on
 * the same GameObject with the payload's model.
 */
using Domain.Entities;
using UnityEngine;

namespace App.Presentation.BadgesComponents
{
    public static class TourBadgesBinder
    {
        public struct TourBadgeBindPayload
        {
            public string Title;
            public Sprite Preview;
            public TourBadge Model;
        }

        public static void Bind(TourBadgeView badge, TourBadgeBindPayload data)
        {
            badge.Title = data.Title;
            badge.Preview = data.Preview;
            // The badge's GameObject must carry a TourStatusBadge, or GetComponent returns null
            // and this call fails.
            badge.GetComponent<TourStatusBadge>().BindTourBadge(data.Model);
        }

        public static void Unbind(TourBadgeView badge)
        {
            badge.Title = string.Empty;
            badge.Preview = null;
            badge.GetComponent<TourStatusBadge>().Unbind();
        }
    }
}
