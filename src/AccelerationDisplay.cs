/*
 * Shows the device's current accelerometer reading as three lines of text in a strip along the
 * bottom of the screen, and redraws it on every GUI pass.
 */
using UnityEngine;

/// <summary>
/// 단말기 가속도계 체크 샘플
/// </summary>
public class AccelerationDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	/// <summary>
	/// Unity의 쓸데없는 스타일적용으로 다른 스타일 오우버 라이드한다.
	/// </summary>
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle ();
		
		// The strip is 2/50 of the screen height, computed with integers. At h = 1000 it is 40 px
		// tall and starts at y = 960.
		Rect rect = new Rect (0, h - h * 2 / 50, w, h * 2 / 50);
		style.alignment = TextAnchor.LowerCenter;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);				
		Vector3 accel = Input.acceleration;
		string text = string.Format("x : {0:0.00}\ny : {1:0.00}\nz : {2:0.00}", accel.x, accel.y, accel.z);
		
		GUI.Label(rect, text, style);	
	}
}
