/*
 * Parents one instance of a prefab at this transform and swaps it out when a different prefab is
 * attached.
 */
using UnityEngine;

/// <summary>
/// Attachment point used by the InvAttachmentSwitcher script (example) to parent a prefab.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	public GameObject Attach (GameObject prefab)
	{
		// Attaching the same prefab again returns the existing child without rebuilding it; a null
		// prefab only destroys the current child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;
			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				ct.parent = t;
				// Zeroing the local transform after parenting makes the child sit exactly on the
				// point at unit scale.
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
