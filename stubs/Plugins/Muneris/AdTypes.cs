// Stand-in for the Muneris SDK's banner ad and takeover types (ad services; not on this machine): they exist for the
// callback signatures; no ad is ever loaded.
using System;

namespace Muneris.NativeUIView
{
	public enum UIPosition
	{
		BOTTOM_CENTER
	}
}

namespace Muneris.BannerAd
{
	public class BannerAdEvent
	{
	}

	public class BannerAdView
	{
		public void Show(NativeUIView.UIPosition position)
		{
		}

		public void Remove()
		{
		}
	}

	public class BannerAdResponse
	{
		public BannerAdView BannerAdView = new BannerAdView();
	}

	public class BannerAdException : Exception
	{
		public BannerAdException(string message) : base(message)
		{
		}
	}

	public interface IBannerAdCallback : IMunerisCallback
	{
		void OnBannerAdInit(BannerAdEvent bannerAdEvent);
		void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse);
		void OnBannerAdDismiss(BannerAdEvent bannerAdEvent);
		void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e);
	}
}

namespace Muneris.Takeover
{
	public class TakeoverEvent
	{
		public string Event;
	}

	public class TakeoverException : Exception
	{
		public TakeoverException(string message) : base(message)
		{
		}
	}

	public interface ITakeoverCallback : IMunerisCallback
	{
		void OnTakeoverRequestStart(TakeoverEvent takeoverEvent);
		void OnTakeoverLoaded(TakeoverEvent takeoverEvent);
		void OnTakeoverDismiss(TakeoverEvent takeoverEvent);
		void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception);
		void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent);
	}

	public static class Takeovers
	{
		public static bool ShowBuiltinUI { get; set; }

		public static void Reset()
		{
			ShowBuiltinUI = false;
		}
	}
}
