/*
 * Runs coroutines for code without a MonoBehaviour: Start queues a routine, and a persistent
 * helper object, created on first use, starts every queued routine in its next Update.
 */
using UnityEngine;
using System.Collections;

public class TeldatiaTrhead : MonoBehaviour
{
	static Queue threadObjectQueue;
	static GameObject threadGameObject=null;
	
	static void CreateGameObject ()
	{
		threadGameObject = new GameObject ("ADThread");
		threadGameObject.AddComponent<TeldatiaTrhead>();
		threadObjectQueue = new Queue();
		DontDestroyOnLoad (threadGameObject);
	}
	
	public static void Start(IEnumerator  routine)
	{
		if(threadGameObject==null)
		{
			CreateGameObject();
		}
		threadObjectQueue.Enqueue(routine);	
		
	}


	void Update ()
	{
		// Drains the whole queue each frame.
		while(threadObjectQueue.Count!=0)
		{
			StartCoroutine(threadObjectQueue.Dequeue() as IEnumerator);
		}
	}
}
