/*
 * Serializable data holding a hint's key, message and Vector3 offset.
 */
using Domain.Entities;
using UnityEngine;

namespace App.Gateways.VrStuff
{
    [System.Serializable]
    public struct Hint
    {
        public string key;
        public R Message;
        public Vector3 Offset;
    }

}
