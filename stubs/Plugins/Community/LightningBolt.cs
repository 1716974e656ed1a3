// Stand-in for the community lightning-bolt effect script (headless stand-in): holds the target the bolt would reach; nothing is drawn.
using UnityEngine;

public class LightningBolt : MonoBehaviour
{
	public Transform target;
}
