// Stand-in for Mesh Baker's MB3_MeshBaker: there is no renderer here, and EnemyWaves only
// declares fields of this type, so the component is empty.
using UnityEngine;

public class MB3_MeshBaker : MonoBehaviour {
}
