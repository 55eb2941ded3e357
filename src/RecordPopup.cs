/*
 * Shows a new record number with group separators. Unless quality is low, it plays two confetti
 * systems for half a second. The popup hides itself after 1.5 seconds.
 */
using UnityEngine;

public class RecordPopup : MonoBehaviour
{
	public ShadowedTextMesh recordDisplay;

   public ParticleSystem confetti1;
   public ParticleSystem confetti2;
	
	public void Init()
	{
	}
	
	public void Play(int number)
	{	
		gameObject.SetActive(true);

		recordDisplay.Text =
			number.ToString("n0", Helper.numberFormatter);

      if(QualityManager.currentLevel != QualityManager.Level.Low){
         confetti1.Play();
         confetti2.Play();
         this.Invoke(StopConfetti, 0.5f);
      }

		this.Invoke(Stop, 1.5f);
   }

   public void StopConfetti()
   {
      confetti1.Stop();
      confetti2.Stop();
   }

	public void Stop()
	{
		// Cancels every pending Invoke, including StopConfetti, so an early Stop leaves nothing
		// scheduled.
		CancelInvoke();
		gameObject.SetActive(false);
	}
}
