/*
 * A stand-in for the Internet Explorer browser control: the document host UI handler interface
 * and the types its methods take. The stand-in browser never calls the handler.
 */
using System;

namespace MsHtmHstInterop
{
	/// <summary>
	/// Lets a host change the browser's menus, borders, keys and drag and drop.
	/// </summary>
	public interface IDocHostUIHandler
	{
		void ShowContextMenu(uint dwID, ref tagPOINT ppt, object pcmdtReserved, object pdispReserved);
		void GetHostInfo(ref _DOCHOSTUIINFO pInfo);
		void ShowUI(uint dwID, IOleInPlaceActiveObject pActiveObject, IOleCommandTarget pCommandTarget, IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc);
		void HideUI();
		void UpdateUI();
		void EnableModeless(int fEnable);
		void OnDocWindowActivate(int fActivate);
		void OnFrameWindowActivate(int fActivate);
		void ResizeBorder(ref tagRECT prcBorder, IOleInPlaceUIWindow pUIWindow, int fRameWindow);
		void TranslateAccelerator(ref tagMSG lpmsg, ref Guid pguidCmdGroup, uint nCmdID);
		void GetOptionKeyPath(out string pchKey, uint dw);
		void GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget);
		void GetExternal(out object ppDispatch);
		void TranslateUrl(uint dwTranslate, ref ushort pchURLIn, IntPtr ppchURLOut);
		void FilterDataObject(IDataObject pDO, out IDataObject ppDORet);
	}

	/// <summary>
	/// Host information; dwFlags holds the DOCHOSTUIFLAG bits.
	/// </summary>
	public struct _DOCHOSTUIINFO
	{
		public uint dwFlags;
	}

	public struct tagMSG
	{
	}

	public struct tagPOINT
	{
	}

	public struct tagRECT
	{
	}

	public interface IDataObject
	{
	}

	public interface IDropTarget
	{
	}

	public interface IOleInPlaceActiveObject
	{
	}

	public interface IOleCommandTarget
	{
	}

	public interface IOleInPlaceFrame
	{
	}

	public interface IOleInPlaceUIWindow
	{
	}
}
