/*
 * Initializes the Google Mobile Ads SDK once per run and manages two ads anchored at the bottom of
 * the screen: a standard banner, which is loaded at startup, and a medium rectangle, which is
 * loaded on the first ShowRectangle call. A static flag lets only the first instance's Start
 * initialize the SDK, and that instance is kept across scene loads. The Show methods create and
 * load a view when it is still null. The Hide methods do nothing until a view exists. Both views
 * send their load, failure, open, close and leave events to handlers that only log.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    /// <summary>
    /// Null until RequestBanner runs. ShowBanner treats null as "not requested yet" and loads a
    /// banner instead of showing one.
    /// </summary>
    private BannerView bannerView;
    /// <summary>
    /// Stays null until the first ShowRectangle call, because Start requests only the banner.
    /// </summary>
    private BannerView rectangleView;
    /// <summary>
    /// Shared by every instance and never reset. A later instance therefore skips Start's setup,
    /// and its first ShowBanner call requests a banner of its own.
    /// </summary>
    public static bool isInit = false;

    private void Start()
    {
        if (!isInit)
        {
            string appId = "ca-app-pub-0000000000000000~0000000000";
            // The SDK is initialized before the banner request on the next line.
            MobileAds.Initialize(appId);
            this.RequestBanner();
            DontDestroyOnLoad(this);
            isInit = true;
        }
    }

    private void Update()
    {
    }

    public void HideBanner()
    {
        if (this.bannerView != null)
        {
            this.bannerView.Hide();
        }
    }

    public void ShowBanner()
    {
        if (this.bannerView != null)
        {
            this.bannerView.Show();
        }
        else
        {
            // With no banner yet, this call only creates and loads one. A later ShowBanner call
            // finds the view and calls Show.
            this.RequestBanner();
        }
    }

    public void ShowRectangle()
    {
        if (this.rectangleView != null)
        {
            this.rectangleView.Show();
        }
        else
        {
            this.RequestRectangle();
        }
    }

    public void HideRectangle()
    {
        if (this.rectangleView != null)
        {
            this.rectangleView.Hide();
        }
    }

    private void RequestRectangle()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";
        // Uses the same bottom position as the banner, so both ads are placed in the same screen
        // area.
        this.rectangleView = new BannerView(adUnitId, AdSize.MediumRectangle, AdPosition.Bottom);
        this.rectangleView.OnAdLoaded += this.HandleOnAdLoaded;
        this.rectangleView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        this.rectangleView.OnAdOpening += this.HandleOnAdOpened;
        this.rectangleView.OnAdClosed += this.HandleOnAdClosed;
        this.rectangleView.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
        // Each request is built fresh with no extra settings.
        AdRequest request = new AdRequest.Builder().Build();
        this.rectangleView.LoadAd(request);
    }

    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-0000000000000000/1111111111";
        this.bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        this.bannerView.OnAdLoaded += this.HandleOnAdLoaded;
        this.bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        this.bannerView.OnAdOpening += this.HandleOnAdOpened;
        this.bannerView.OnAdClosed += this.HandleOnAdClosed;
        this.bannerView.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
        AdRequest request = new AdRequest.Builder().Build();
        this.bannerView.LoadAd(request);
        Debug.Log("bottom:" + AdPosition.Bottom);
    }

    /// <summary>
    /// Both views share these handlers, so the log lines do not say which ad raised the event.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleAdClosed event received");
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLeavingApplication event received");
    }
}
