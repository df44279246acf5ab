// Stand-in for the first-person controller FirstPersonDrifter, which is not in this project; nothing calls a member of it.
using UnityEngine;

public class FirstPersonDrifter : MonoBehaviour {
}
