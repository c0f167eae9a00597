/*
 * Shows the application version with a "v" prefix each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionHelper : MonoBehaviour
{
	public Text VersionLable;

	private void OnEnable()
	{
		VersionLable.text = "v" + Application.version;
	}
}
