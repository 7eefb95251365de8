using UnityEngine;

public class SwingBall : MonoBehaviour
{
	public Transform root;

	public Vector3 anchorOffset = Vector3.zero;

	private void Start()
	{
		foreach (Transform item in base.transform)
		{
			if (item.gameObject.name == "Anchor")
			{
				item.localPosition = anchorOffset;
				// The child named "Anchor" is placed first so its world position includes the
				// offset; that position becomes the pivot the swinging child rotates around.
				SwingFromAnchor component = GetComponentInChildren<SwingFromAnchor>();
				component.anchorPosition = item.position;
			}
		}
		// Must run after the loop because Initialize reads anchorPosition. With no "Anchor" child,
		// the pivot stays at whatever anchorPosition already holds.
		GetComponentInChildren<SwingFromAnchor>().Initialize();
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(root.position + anchorOffset, 10f);
	}
}
