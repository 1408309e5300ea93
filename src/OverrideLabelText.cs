/*
 * In Awake, replaces the sibling UILabel's text when the running platform appears in platform.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class OverrideLabelText : MonoBehaviour
{
	public RuntimePlatform[] platform;
	public string text;

	void Awake()
	{
		for (int i = 0; i < platform.Length; i++)
		{
			if (Application.platform == platform[i])
			{
				this.GetComponent<UILabel>().text = this.text;
				return;
			}
		}
	}
}
