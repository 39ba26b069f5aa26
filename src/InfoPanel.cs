using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The top bar with credits, energy and the back button.
/// </summary>
public class InfoPanel : MonoBehaviour
{
	public static InfoPanel Instance;

	Action backAction;

	void Awake()
	{
		Instance = this;
		GameUtils.DeepChild<Button>(gameObject, "BackButton").onClick.AddListener(() => backAction());
		SetMainBackButtonAction();
	}

	public void SetBackAction(Action action)
	{
		backAction = action;
	}

	public void SetMainBackButtonAction()
	{
		backAction = () => Slimer.Instance.OnFunShow("play");
	}
}
