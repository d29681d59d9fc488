/*
 * Turns every listed tab label white, then colors the clicked one orange; the index must be in
 * range.
 */
using UnityEngine;
using TMPro;

public class MenuTabButtons : MonoBehaviour
{
    public TMP_Text[] texts;
	
	public void ButtonClicked (int clickedBtn)
	{
		for (int i = 0; i < texts.Length; i++){
			texts[i].color = new Color(1, 1, 1);
		}
		
		texts[clickedBtn].color = new Color(1, 0.64f, 0.26f);
	}
}
