/*
 * Keeps the current user's id in PlayerPrefs under "user_id". Get returns null when no id is
 * stored, and otherwise a User that carries only that Id.
 */
using Domain.Contracts;
using Domain.Entities;
using UnityEngine;

namespace App.Gateways
{
    public class CurrentUserStorage : ICurrentUserStorage
    {
        public User Get()
        {
            if (PlayerPrefs.HasKey("user_id") == false)
            {
                return null;
            }

            return new User
            {
                Id = PlayerPrefs.GetInt("user_id")
            };
        }

        public void Set(global::Domain.Entities.User user)
        {
            PlayerPrefs.SetInt("user_id", user.Id);
        }
    }
}
