/*
 * Contracts for screen handlers: scenes and popups each get enter and leave hooks plus the shared
 * DoDataExchange, while animation handlers return coroutine enumerators for show and hide.
 */
using UnityEngine;
using System.Collections;

public interface IGameScene : IHandlerBase
{
	void OnEnterScene(object param);
	void OnLeaveScene();
}

public interface IPopupWnd : IHandlerBase
{
	void OnEnterPopup(object param);
	void OnLeavePopup();
}

public interface IHandlerBase
{
	void DoDataExchange();
}

public interface IAnimationHandler
{
	IEnumerator CoShowAnimation();
	IEnumerator CoHideAnimation();
}

public interface IScrollLevel : IScrollPage
{
	void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}
