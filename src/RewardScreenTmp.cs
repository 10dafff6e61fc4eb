/*
 * Empty component whose Start and Update hold no code.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RewardScreenTmp : MonoBehaviour {

	private void Start () {
		
	}
	
	private void Update () {
		
	}

}
