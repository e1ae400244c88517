using UnityEngine;

/// <summary>
/// Forwards 2D trigger events by method name to Reciever, or to the parent when Reciever is unset.
/// </summary>
public class CollideSender : MonoBehaviour {

	public GameObject Reciever;	//Reciever = 수신기
	public string methodName;	//methodName = 시작할 메서드 이름
	public string methodExitName;

	public void OnTriggerEnter2D(Collider2D coll)

	{
		if(Reciever)	//수신기가 있을 때.
		{
			Reciever.transform.SendMessage(methodName, coll);	//메소드 실행.
		}
		else
		{
			transform.parent.SendMessage(methodName, coll);	//methodName 이라는 메소드 실행.	

		}
	}

	public void OnTriggerExit2D(Collider2D coll)
	{
		// An empty exit name turns off exit forwarding. A null name is not caught here.
		if(methodExitName==string.Empty)	//수정됨. 현재 StageStoryTriggerEventHandler 컴포넌트가 사용되는 곳인 ForestMap_2-3.prefab 에서만 사용 중. 예전에는 null이 아니었으나 없어지면서 수정.
		{
			return ;
		}
		// Exit events can arrive after the collider is disabled. These are ignored.
		if(!gameObject.GetComponent<Collider2D>().isActiveAndEnabled)	//1.5.7 실제로는 스크어 체크해서 처리되서 문제는 없지만, 로그가 다량으로 나오므로 경고 무시.
		{
			return ;
		}

		if(Reciever)	//수신기가 있을 때.
		{
			Reciever.transform.SendMessage(methodExitName, coll);	//메소드 실행
		}
		else
		{
			transform.parent.SendMessage(methodExitName, coll);	//methodName 이라는 메소드 실행.	
			
		}
	}
}
