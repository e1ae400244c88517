using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Engine-core rules the game code relies on: Instantiate remapping, coroutine timing, scene loads, animator ends, 2D triggers.
[Collection("Engine")]
public class EngineCoreTests : System.IDisposable
{
	public EngineCoreTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); }

	public class Holder : MonoBehaviour
	{
		public GameObject child;
		public Holder other;
		public List<Transform> list = new List<Transform>();
		public GameObject outside;
		public int awakes;
		public float resumedAt = -1f;
		public List<string> log = new List<string>();
		void Awake() { awakes++; }
		public IEnumerator WaitOne() { yield return new WaitForSeconds(1f); resumedAt = Time.time; }
		void Done() { log.Add("Done"); }
		void OnTriggerEnter2D(Collider2D c) { log.Add("enter " + c.name); }
		void OnTriggerExit2D(Collider2D c) { log.Add("exit " + c.name); }
	}

	public class ExitRecorder : StateMachineBehaviour
	{
		public static int exits;
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { exits++; }
	}

	[Fact]
	public void InstantiateRemapsReferencesInsideTheTree()
	{
		GameObject outside = new GameObject("Outside");
		GameObject src = new GameObject("Src");
		GameObject child = new GameObject("Child");
		child.transform.SetParent(src.transform);
		Holder h = src.AddComponent<Holder>();
		h.child = child; h.other = h; h.outside = outside; h.list.Add(child.transform);

		Holder c = Object.Instantiate(src).GetComponent<Holder>();

		Assert.Equal("Src(Clone)", c.name);
		Assert.Equal(h.awakes + 1, c.awakes);   // copied, then its own Awake
		Assert.Same(c, c.other);
		Assert.Same(c.transform.Find("Child").gameObject, c.child);
		Assert.NotSame(child, c.child);
		Assert.Same(c.child.transform, c.list[0]);
		Assert.NotSame(h.list, c.list);
		Assert.Same(outside, c.outside);
	}

	[Fact]
	public void WaitForSecondsUsesScaledTimeAndDestroyedObjectsAreNull()
	{
		Holder h = new GameObject("H").AddComponent<Holder>();
		h.StartCoroutine(h.WaitOne());
		EngineHost.RunSeconds(0.9f);
		Assert.Equal(-1f, h.resumedAt);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(1f, h.resumedAt, 3);

		Object.Destroy(h.gameObject);
		Assert.True(h != null);   // destroyed at the end of the frame
		EngineHost.Step();
		Assert.True(h == null);
		Assert.False(h.gameObject);
	}

	[Fact]
	public void SceneLoadDestroysRootsNotKeptAndRaisesSceneLoaded()
	{
		GameObject kept = new GameObject("Kept");
		Object.DontDestroyOnLoad(kept);
		GameObject gone = new GameObject("Gone");
		GameObject made = null;
		SceneManager.sceneLoaded += (s, m) => made = new GameObject("Made in " + s.name);

		AsyncOperation op = SceneManager.LoadSceneAsync("Next");
		Assert.False(op.isDone);
		EngineHost.Step();

		Assert.True(op.isDone);
		Assert.True(gone == null);
		Assert.True(kept != null);
		Assert.Equal("Next", SceneManager.GetActiveScene().name);
		Assert.Equal("Next", made.scene.name);
		Assert.Same(made, GameObject.Find("Made in Next"));
	}

	[Fact]
	public void AnimatorStateEndSendsEventsAndOnStateExit()
	{
		ExitRecorder.exits = 0;
		GameObject prefab = PrefabLoader.Load(
			"{ \"name\": \"P\", \"components\": [ { \"type\": \"EngineCoreTests+Holder\" }, { \"type\": \"UnityEngine.Animator\", " +
			"\"states\": { \"\": { \"length\": 0.5, \"events\": [\"Done\"] }, " +
			"\"Close\": { \"length\": 0.2, \"behaviours\": [\"EngineCoreTests+ExitRecorder\"] } } } ] }", "P");
		Assert.False(prefab.activeInHierarchy);
		GameObject go = Object.Instantiate(prefab);
		Holder h = go.GetComponent<Holder>();

		EngineHost.RunSeconds(0.4f);
		Assert.Empty(h.log);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(new[] { "Done" }, h.log);

		go.GetComponent<Animator>().SetTrigger("Close");
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(1, ExitRecorder.exits);
	}

	[Fact]
	public void TriggersEnterAndExit()
	{
		GameObject a = new GameObject("A");
		Holder h = a.AddComponent<Holder>();
		a.AddComponent<BoxCollider2D>().isTrigger = true;
		GameObject b = new GameObject("B");
		b.AddComponent<BoxCollider2D>();
		b.transform.position = new Vector3(0.5f, 0f, 0f);

		EngineHost.Step();
		EngineHost.Step();
		b.transform.position = new Vector3(5f, 0f, 0f);
		EngineHost.Step();

		Assert.Equal(new[] { "enter B", "exit B" }, h.log);
	}
}
