// Stand-in for the OpenIAB in-app billing library: no app store is reachable here, so it answers
// unpaid. A purchase fails and the store holds nothing, unless a test's own call accepts payments.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class OpenIAB
{
	static List<string> held = new List<string>();
	static bool paymentsAccepted;

	/// <summary>Only for tests: lets purchases succeed (true) or forgets every purchase (false).</summary>
	public static void AcceptPaymentsForTest(bool accept)
	{
		paymentsAccepted = accept;
		if (!accept) held.Clear();
	}

	public static void init()
	{
		OpenIABEventManager.Deliver(() => OpenIABEventManager.billingSupportedEvent?.Invoke());
	}

	public static void purchaseProduct(string sku)
	{
		if (!paymentsAccepted)
		{
			Debug.Log("OpenIAB: purchase of " + sku + " not paid");
			return;
		}
		held.Add(sku);
		OpenIABEventManager.Deliver(() => OpenIABEventManager.purchaseSucceededEvent?.Invoke(sku));
	}

	public static void queryInventory()
	{
		string[] skus = held.ToArray();
		OpenIABEventManager.Deliver(() => OpenIABEventManager.queryInventorySucceededEvent?.Invoke(skus));
	}

	public static void consumeProduct(string sku)
	{
		held.Remove(sku);
	}
}

/// <summary>The library's scene object: store answers reach the game through its events, a frame later.</summary>
public class OpenIABEventManager : MonoBehaviour
{
	public static Action billingSupportedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string[]> queryInventorySucceededEvent;

	static OpenIABEventManager instance;
	static Queue<Action> answers = new Queue<Action>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		instance = this;
		answers.Clear();
	}

	void Update()
	{
		while (answers.Count > 0) answers.Dequeue()();
	}

	internal static void Deliver(Action answer)
	{
		if (instance) answers.Enqueue(answer);
	}
}
