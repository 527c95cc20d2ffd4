/*
 * Test harness that gives the mock data source to the minimap at start. Keyboard input then
 * detaches or reattaches it, so the minimap can be tried with and without data.
 */
using App.Presentation;
using App.Presentation.Minimap;
using UnityEngine;

namespace Tests.MinimapTest
{
    public class MinimapTestBehaviour : MonoBehaviour
    {
        [SerializeField] private MockMinimapDataSource mock;
        [SerializeField] private MinimapWrapper minimap;
        [SerializeField] private MinimapImageType minimapImageType;

        private void Start()
        {
            minimap.DataSource.Value = mock;
        }

        private void Update()
        {
            // Q clears the source and X restores the same mock instance.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                minimap.DataSource.Value = null;
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                minimap.DataSource.Value = mock;
            }
        }

        private void OnValidate()
        {
        }
    }
}
