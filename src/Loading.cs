/*
 * Shows a persistent loading screen with a random tip. createLoading instantiates the Loading
 * Canvas resource, and Awake starts every graphic child transparent, then raises it toward opaque
 * each frame before calling the fade-out action. A later FadeIn reverses the fade, runs the
 * fade-in action and destroys the screen. The static _isLoading flag is set in Awake and cleared
 * on destruction, so calls made in between return the existing screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class Loading : MonoBehaviour {
	/// <summary>
	/// Index into imgIndexes of the last tip shown; because it is static, it survives between
	/// loading screens, so the same tip is not shown twice in a row.
	/// </summary>
	private static int		last_tip_index = -1;
	private static bool		_isLoading = false;
	

	private System.Action		m_aniAction;
	
	public Image		m_tipImage;
	public Text			m_tipText;
	
	private System.Action		m_fadeOutAction;
	private System.Action		m_fadeInAction;
	
	private List<GameObject>	graphicChildList;
	
	public float fade_time;

	public static bool isLoading { get { return _isLoading; } }

	#region Unity Methods

	void Awake() {
		graphicChildList = new List<GameObject>();
		// Collects the graphic children once; both fades walk this list every frame.
		Util.FindAllGraphicChild(transform, graphicChildList);
		
		changeState("fade_out");
		
		GameObject.DontDestroyOnLoad(this.gameObject);
		
		int[] imgIndexes = {2, 3, 4, 7, 8, 9, 10, 11, 12, 13, 14, 18, 22};
		
		int select_img = 0;
		
		int r = 0;
		// Random.Range with int bounds excludes the upper bound, giving 0 to 12; the loop redraws
		// until the index differs from the previous one.
		do {
			r = UnityEngine.Random.Range(0, imgIndexes.Length);
		} while(r == last_tip_index);
		last_tip_index = r;
		
		select_img = imgIndexes[r];
		
		string text = TextLocalization.GetLocalText("TUTORIAL_OBJ_" + select_img);

		// Null tip text, or text of one character or less, leaves the prefab's tip text and image
		// unchanged.
		if (text != null && text.Length >1)
		{
			// 폰트
			m_tipText.font = TextLocalization.GetFont ();
			m_tipText.text = text;
			
			Sprite spr = Global.instance.GetMainObjSprite(select_img);
			if (spr != null)
			{
				m_tipImage.sprite = spr;
			}
		}
		
		_isLoading = true;
	}

	void Update() {
		if (m_aniAction != null)
		{
			m_aniAction();
		}
	}
	#endregion

	public static Loading createLoading(System.Action fadeOutAction, System.Action fadeInAction)
	{

		// When a screen is already loading, the existing one is returned and the actions passed
		// here are not applied to it.
		if (!Loading.isLoading)
		{
			// Awake runs inside Instantiate, so _isLoading is already true by the time the actions
			// are assigned.
			GameObject loader = GameObject.Instantiate(Resources.Load<GameObject>("Loading Canvas"));
			Loading loading = TransformUtil.FindInChildren<Loading>(loader, null);
			loading.m_fadeOutAction = fadeOutAction;
			loading.m_fadeInAction = fadeInAction;
			
			
			return loading;
		}
		else
		{
			Loading loading = FindObjectOfType<Loading>();
			
			if (loading != null)
			{
				return loading;
			}
			else
			{
				return null;
			}
		}
	}
	
	
	public void FadeIn()
	{
		changeState("fade_in");
	}
	
	public void changeState(string state)
	{
		if (state == null)
			return;
			
		m_aniAction -= ani_fadeOut;
		m_aniAction -= ani_fadeIn;
		m_aniAction = null;	// 오브젝트가 사라질 수 있기 때문인듯

		if (state.Equals("fade_out"))
		{
			// Starts every graphic and its shadow fully transparent so ani_fadeOut can raise them;
			// outline alpha is not reset here but is still driven during the fade.
			for (int i = 0; i < graphicChildList.Count; i++)
			{
				Color curColor = graphicChildList[i].GetComponent<Graphic>().color;
				graphicChildList[i].GetComponent<Graphic>().color = new Color(curColor.r, curColor.g, curColor.b, 0);
				
				if (graphicChildList[i].GetComponent<Shadow>() != null)
				{
					Color shadowColor = graphicChildList[i].GetComponent<Shadow>().effectColor;
					graphicChildList[i].GetComponent<Shadow>().effectColor = new Color(shadowColor.r, shadowColor.g, shadowColor.b, 0);	
				}
			}
			m_aniAction += ani_fadeOut;			
		}
		else if (state.Equals("fade_in"))
		{
			for (int i = 0; i < graphicChildList.Count; i++)
			{
				Color curColor = graphicChildList[i].GetComponent<Graphic>().color;
				graphicChildList[i].GetComponent<Graphic>().color = new Color(curColor.r, curColor.g, curColor.b, 1);
				
				if (graphicChildList[i].GetComponent<Shadow>() != null)
				{
					Color shadowColor = graphicChildList[i].GetComponent<Shadow>().effectColor;
					graphicChildList[i].GetComponent<Shadow>().effectColor = new Color(shadowColor.r, shadowColor.g, shadowColor.b, 1);	
				}
			}
			
			m_aniAction += ani_fadeIn;
		}
	}
	
	private void color_a_changer(ref Color colorObj, float targetAlpha) {

	}


	/// <summary>
	/// Each frame moves every alpha a fraction fade_time of the remaining distance toward 1. With
	/// fade_time 0.1 the alpha goes 0, 0.1, 0.19, 0.271 and passes 0.99 after 44 frames, since
	/// 0.9^44 is under 0.01. The duration therefore depends on frame rate.
	/// </summary>
	void ani_fadeOut()
	{
		Color from = new Color(m_tipImage.color.r, m_tipImage.color.g, m_tipImage.color.b, 1.0f);
		
		for (int i = 0; i < graphicChildList.Count; i++)
		{
			Color curColor = graphicChildList[i].GetComponent<Graphic>().color;
			Color to = new Color(curColor.r, curColor.g, curColor.b, 1);
			
			graphicChildList[i].GetComponent<Graphic>().color = Color.Lerp(curColor, to, fade_time);
			
			if (graphicChildList[i].GetComponent<Shadow>() != null)
			{
				Color curEffectColor = graphicChildList[i].GetComponent<Shadow>().effectColor;
				Color toEffectColor = new Color(curEffectColor.r, curEffectColor.g, curEffectColor.b, 1);
				
				graphicChildList[i].GetComponent<Shadow>().effectColor = Color.Lerp(curEffectColor, toEffectColor, fade_time);
			}
			
			if (graphicChildList[i].GetComponent<Outline>() != null)
			{
				Color curEffectColor = graphicChildList[i].GetComponent<Outline>().effectColor;
				Color toEffectColor = new Color(curEffectColor.r, curEffectColor.g, curEffectColor.b, 1);
				
				graphicChildList[i].GetComponent<Outline>().effectColor = Color.Lerp(curEffectColor, toEffectColor, fade_time);
			}
			
			
		}
		
		// Completion is judged by m_tipImage alone; that image is then snapped to full alpha, the
		// per-frame action is removed and the fade-out action runs once.
		if (m_tipImage.color.a > 0.99f)
		{
		
			m_tipImage.color = from;
			m_aniAction -= ani_fadeOut;
			
			if (m_fadeOutAction != null)
				m_fadeOutAction();

		}
	}

	void ani_fadeIn()
	{
		//페이드 인일 경우에는 돌아갈 대상의 색상 알파값만 참조를 해서 뺀다
		Color from = new Color(m_tipImage.color.r, m_tipImage.color.g, m_tipImage.color.b, 0.0f);
		
		for (int i = 0; i < graphicChildList.Count; i++)
		{
			Color curColor = graphicChildList[i].GetComponent<Graphic>().color;
			Color to = new Color(curColor.r, curColor.g, curColor.b, 0);
			
			graphicChildList[i].GetComponent<Graphic>().color = Color.Lerp(curColor, to, fade_time);
			
			
			if (graphicChildList[i].GetComponent<Shadow>() != null)
			{
				Color curEffectColor = graphicChildList[i].GetComponent<Shadow>().effectColor;
				Color toEffectColor = new Color(curEffectColor.r, curEffectColor.g, curEffectColor.b, 0);
				
				graphicChildList[i].GetComponent<Shadow>().effectColor = Color.Lerp(curEffectColor, toEffectColor, fade_time);
			}
			
			
			if (graphicChildList[i].GetComponent<Outline>() != null)
			{
				Color curEffectColor = graphicChildList[i].GetComponent<Outline>().effectColor;
				Color toEffectColor = new Color(curEffectColor.r, curEffectColor.g, curEffectColor.b, 0);
				
				graphicChildList[i].GetComponent<Outline>().effectColor = Color.Lerp(curEffectColor, toEffectColor, fade_time);
			}
		}
		
		// Mirrors the fade-out: once the tip image is nearly transparent it is snapped to zero
		// alpha, the fade-in action runs, the screen is destroyed and the loading flag is cleared.
		if (m_tipImage.color.a < 0.01f)
		{
			m_tipImage.color = from;
			m_aniAction -= ani_fadeIn;

			//로딩을 제거 하기 전에 이벤트를 수행한다. 로딩이 제거되면 코루틴이 멈출 수도 있기 때문
			if (m_fadeInAction != null)
				m_fadeInAction();
			
			GameObject.Destroy(this.gameObject);
			_isLoading = false;
		}		
	}
}
