/// <summary>
/// Each frame sets the UILabel to key, swapping Q with A and W with Z when AZERTY is on.
/// </summary>
public class QwertyKey : UnityEngine.MonoBehaviour
{
	public string key;

	private void Update()
	{
		UILabel label = base.GetComponent<UILabel>();
		if (Singleton<InputHandler>.Instance.AZERTY)
		{
			if (this.key == "Q")
			{
				label.text = "A";
			}
			else if (this.key == "A")
			{
				label.text = "Q";
			}
			else if (this.key == "W")
			{
				label.text = "Z";
			}
			else if (this.key == "Z")
			{
				label.text = "W";
			}
			else
			{
				label.text = this.key;
			}
		}
		else
		{
			label.text = this.key;
		}
	}
}
