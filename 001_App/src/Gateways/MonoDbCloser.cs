/*
 * Closes the Zenject-injected database when the Unity application quits.
 */
using Zenject;
using UnityEngine;

namespace App.Gateways
{
    public class MonoDbCloser: MonoBehaviour
    {
        [Inject] private Database.Database db;
        
        void OnApplicationQuit()
        {
            db.Close();
        }
    }
}
