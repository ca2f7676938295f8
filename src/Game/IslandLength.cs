/*
 * Measures an island along z between two markers and moves it so its start marker lands on a given
 * z; e.g. with the pivot 2 ahead of the start marker, SetPosition(10) puts the pivot at 12.
 */
using UnityEngine;

namespace TELVEREN.Game
{
    public class IslandLength : MonoBehaviour
    {
        [SerializeField]
        Transform startMarker;
        [SerializeField]
        Transform endMarker;

        public float Length { 
            get
            {
                return Mathf.Abs(startMarker.position.z - endMarker.position.z);
            }
        }

        public float PivotOffset { 
            get
            {
                return transform.position.z - startMarker.position.z;
            }
        }

        public void SetPosition(float startPosZ)
        {
            Vector3 pos = transform.position;
            pos.z = startPosZ + PivotOffset;
            transform.position = pos;
        }
    }
}
