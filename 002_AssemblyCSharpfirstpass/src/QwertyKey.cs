public class QwertyKey : UnityEngine.MonoBehaviour
{
	public string key;

	private void Update()
	{
		// Rewritten every frame, so an AZERTY toggle shows at once. Only the Q/A and W/Z pairs
		// swap. A UILabel is required.
		UILabel component = base.GetComponent<UILabel>();
		if (Singleton<InputHandler>.Instance.AZERTY)
		{
			if (this.key == "Q")
			{
				component.text = "A";
			}
			else if (this.key == "A")
			{
				component.text = "Q";
			}
			else if (this.key == "W")
			{
				component.text = "Z";
			}
			else if (this.key == "Z")
			{
				component.text = "W";
			}
			else
			{
				component.text = this.key;
			}
		}
		else
		{
			component.text = this.key;
		}
	}
}
