// Stand-in for the traffic system package's navigation: a plain component, as this project only toggles it.
using UnityEngine;

public class TSNavigation : MonoBehaviour
{
}
