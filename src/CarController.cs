using UnityEngine;

/// <summary>
/// The controller of each car. The showroom's car is only for show, so Showroom turns it off.
/// </summary>
public class CarController : MonoBehaviour {

	public void DisableController () {
		enabled = false;
	}
}
