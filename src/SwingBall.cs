/*
 * Places the child named Anchor at anchorOffset, hands its world position to the child
 * SwingFromAnchor, then starts that swing.
 */
using UnityEngine;

public class SwingBall : MonoBehaviour
{
	public Transform root;

	public Vector3 anchorOffset = Vector3.zero;

	private void Start()
	{
		foreach (Transform child in transform)
		{
			if (child.gameObject.name == "Anchor")
			{
				child.localPosition = anchorOffset;
				// This must run before Initialize, because Initialize works out the swing angle
				// and radius from anchorPosition.
				GetComponentInChildren<SwingFromAnchor>().anchorPosition = child.position;
			}
		}
		GetComponentInChildren<SwingFromAnchor>().Initialize();
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(root.position + anchorOffset, 10f);
	}
}
