using UnityEngine;

/// <summary>
/// Marks an AudioSource as music: MenuHandlerGameplay leaves it playing while the game is paused.
/// </summary>
public class Soundtracks : MonoBehaviour {
}
