/*
 * Three logging methods, each tagged with a different button mode.
 */
namespace EasyButtons.Tests
{
	using UnityEngine;

	public class ButtonsExample : MonoBehaviour
	{
		[Button(ButtonMode.AlwaysEnabled)]
		public void SayMyName()
		{
			// Logs the owning GameObject's name.
			Debug.Log(name);
		}

		[Button(ButtonMode.DisabledInPlayMode)]
		protected void SayHelloEditor()
		{
			Debug.Log("Hello from edit mode");
		}

		[Button(ButtonMode.EnabledInPlayMode)]
		private void SayHelloInRuntime()
		{
			Debug.Log("Hello from play mode");
		}
	}


}
