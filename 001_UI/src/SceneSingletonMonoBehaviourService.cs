/*
 * Declares a component with no members of its own beyond its scene singleton base.
 */
using UnityEngine;

public class SceneSingletonMonoBehaviourService : SceneSingletonMonoBehaviour<SceneSingletonMonoBehaviourService>
{
}
