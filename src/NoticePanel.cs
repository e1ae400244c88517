/*
 * Shows one notice, either an image or scrolling text, with an optional remaining-time line and
 * link button. SetData fills the time line and link button. The content is fetched only when
 * OpenComplete calls LoadContent, so SetData must run first. Images come from a per-language cache
 * file when one exists; otherwise they are downloaded and then cached as PNG. Text notices are
 * always downloaded. Closing stops a pending download and hands the forceOpen flag to
 * GameManager.ShowNotice.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UI = UnityEngine.UI;

public class NoticePanel : CommonPopupPanel
{
    public UI.Image notiImage;
    public UI.Text notiText;
    public UI.ScrollRect notiScrollRect;

    public UI.Toggle dontSeeAgain;
    public UI.Button btnLinkUrl;

    public UnityEngine.GameObject remainTimeObj;
    public UI.Text remainTimeText;

    HttpData_NoticeData notiData;

    UnityEngine.Coroutine dataLoadCoroutine;

    bool forceOpen;

    public override void OpenPopup(object param1 = null)
    {
        base.OpenPopup();
    }

    /// <summary>
    /// Looks for _filename directly under persistentDataPath. It returns true once the file exists
    /// and the load coroutine has started, before the sprite is assigned, and false when there is
    /// no file.
    /// </summary>
    private bool LoadImage(string _filename, UI.Image _targetImage)
    {
        string path = UnityEngine.Application.persistentDataPath + "/" + _filename;

        if (System.IO.File.Exists(path))
        {
            StartCoroutine(TextureLoader(path, result =>
            {
                if (result != null)
                {
                    _targetImage.sprite = result;
                    _targetImage.gameObject.SetActive(true);
                }
                else
                {

                }
            }));

            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator TextureLoader(string url, System.Action<UnityEngine.Sprite> handler)
    {
        UnityEngine.WWW www = new UnityEngine.WWW(url);
        UnityEngine.Texture2D texture = new UnityEngine.Texture2D(2, 2, UnityEngine.TextureFormat.ARGB32, false);

        yield return www;

        if (www.isDone)
        {
            texture = www.texture;

            if (handler != null)
            {
                handler(UnityEngine.Sprite.Create(texture, new UnityEngine.Rect(0, 0, texture.width, texture.height), new UnityEngine.Vector2(0.5f, 0.5f)));
            }
        }
    }

    public void SetData(HttpData_NoticeData _data, bool _forceOpen = false)
    {
        notiData = _data;
        forceOpen = _forceOpen;

        // A notice whose end_date equals its start_date gets no remaining-time line.
        if (notiData.end_date != notiData.start_date)
        {
            System.DateTime dtNow = System.DateTime.UtcNow;
            System.TimeSpan gap = notiData.end_date - dtNow;

            remainTimeObj.SetActive(true);

            string remainString = string.Empty;

            // Only the largest nonzero unit is shown. An end 2 days 5 hours away gives Days = 2
            // and the day text with "2". A past end date has no positive part, so it lands on the
            // seconds text, which takes no argument.
            if(gap.Days > 0)
            {
                remainString = string.Format(TextLocalization.GetLocalText("REMAIN_TIME_DAY"), gap.Days.ToString());
            }
            else if(gap.Hours > 0)
            {
                remainString = string.Format(TextLocalization.GetLocalText("REMAIN_TIME_HOURS"), gap.Hours.ToString());
            }
            else if (gap.Minutes > 0)
            {
                remainString = string.Format(TextLocalization.GetLocalText("REMAIN_TIME_MINUTES"), gap.Minutes.ToString());
            }
            else
            {
                remainString = string.Format(TextLocalization.GetLocalText("REMAIN_TIME_SECONDS"));
            }

            remainTimeText.font = TextLocalization.GetFont();
            remainTimeText.text = TextLocalization.GetLocalText("RACE_STATE_SEASON_ING") + " : " + remainString;
        }
        else
        {
            remainTimeObj.SetActive(false);
        }

        // Null, empty and one-character URLs all hide the link button.
        if (notiData.linked_url != null && notiData.linked_url.Length > 1)
        {
            btnLinkUrl.gameObject.SetActive(true);
        }
        else
        {
            btnLinkUrl.gameObject.SetActive(false);
        }
    }

    public override void OpenComplete()
    {
        base.OpenComplete();

        LoadContent();
    }

    /// <summary>
    /// Does nothing when image_url is null. Korean and Japanese use their own folder, and every
    /// other language shares EN/.
    /// </summary>
    void LoadContent()
    {
        if (notiData.image_url != null)
        {
            //Load Image
            {
                string langFolder = "EN/";

                switch (TextLocalization.GetCurLanguage())
                {
                    case TextLocalization.LANGUAGE_CODE.KR:
                    case TextLocalization.LANGUAGE_CODE.JP:
                        langFolder = TextLocalization.GetCurLanguage().ToString() + "/";
                        break;
                    default:
                        break;
                }

                // For JP and a file a.png the cache path is persistentDataPath + "/" +
                // server_prefix + "JP/a.png". Any name without ".txt" counts as an image.
                string save_path = string.Format("{0}/{1}{2}{3}", UnityEngine.Application.persistentDataPath, Define.server_prefix, langFolder, notiData.notice_file_name);
                bool isImage = notiData.notice_file_name.IndexOf(".txt") < 0;

                if(isImage)
                {
                    byte[] bytes = FileIO.LoadBinary<byte[]>(save_path);

                    // When no cached bytes come back, control falls through to the download. On a
                    // hit, the return skips it.
                    if (bytes != null)
                    {
                        UnityEngine.Texture2D texture = new UnityEngine.Texture2D(600, 900, UnityEngine.TextureFormat.ARGB32, false);
                        UnityEngine.ImageConversion.LoadImage(texture, bytes);
                        notiImage.sprite = texture.ToSprite();
                        // The image starts at 5% alpha so that ImageOpenCoroutine can fade it in.
                        notiImage.color = new UnityEngine.Color(1f, 1f, 1f, 0.05f);
                        notiImage.gameObject.SetActive(true);

                        StartCoroutine(ImageOpenCoroutine());
                        return;
                    }
                }

                //다운로드 후 저장
                string downloadUrl = notiData.image_url.Replace(notiData.notice_file_name, langFolder + notiData.notice_file_name);

                // The download URL puts the language folder before the file name inside image_url,
                // so .../a.png becomes .../JP/a.png.
                dataLoadCoroutine = StartCoroutine(GameManager.instance.GetHttpCoroutine(downloadUrl, (UnityEngine.WWW www, bool isTimeout) =>
                {
                    if (www != null)
                    {
                        if (www.error == null)
                        {
                            if(isImage)
                            {
                                notiImage.sprite = www.texture.ToSprite();
                                notiImage.color = new UnityEngine.Color(1f, 1f, 1f, 0.05f);
                                notiImage.gameObject.SetActive(true);

                                StartCoroutine(ImageOpenCoroutine());

                                // The PNG is saved to the path the cache check reads, so later
                                // opens skip the download.
                                FileIO.SaveBinary(www.texture.EncodeToPNG(), save_path);
                            }
                            else
                            {
                                notiText.text = www.text;
                                notiScrollRect.gameObject.SetActive(true);

                                // Grows the content to fit the text but never shrinks it.
                                if(notiScrollRect.content.rect.height < notiText.preferredHeight)
                                {
                                    notiScrollRect.content.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, notiText.preferredHeight);
                                }

                                notiScrollRect.content.anchoredPosition = new UnityEngine.Vector2(0f, -100f);
                            }
                        }
                        else
                        {
                            EFDebug.LogError("WWW Error : ", www.error);
                        }
                    }
                    else
                    {
                        EFDebug.LogError("WWW Error : www is null.");
                    }

                    dataLoadCoroutine = null;

                }, 10f));
            }
        }
    }

    /// <summary>
    /// Multiplies alpha by 1.6 once per frame and clamps it at 1. From 0.05 it goes 0.08, 0.128,
    /// 0.205, 0.328, 0.524, 0.839 and then 1, seven frames in all.
    /// </summary>
    IEnumerator ImageOpenCoroutine()
    {
        float tempAlpha = notiImage.color.a;
        while (tempAlpha < 1f)
        {
            tempAlpha = tempAlpha * 1.6f;

            if (tempAlpha > 1f)
                tempAlpha = 1f;

            notiImage.color = new UnityEngine.Color(notiImage.color.r, notiImage.color.g, notiImage.color.b, tempAlpha); yield return null;
        }
    }

    /// <summary>
    /// Stopping an unfinished download keeps its callback from touching the panel after it closes.
    /// </summary>
    public override void ClosePopup(bool isDestroy)
    {
        if (dataLoadCoroutine != null)
        {
            StopCoroutine(dataLoadCoroutine);
        }

        if (dontSeeAgain.isOn)
        {
            DontSeeAgainChecked();
        }

        base.ClosePopup(isDestroy);

        GameManager.instance.ShowNotice(forceOpen);
    }

    /// <summary>
    /// Stores today's UTC date from ToShortDateString under the notice's id in the "notice_data"
    /// save, then closes and destroys the panel.
    /// </summary>
    public void OnBtnSelect_DontSeeAgain(bool isOn)
    {
        //Save
        string dateString = System.DateTime.UtcNow.ToShortDateString();

        Util.ES2Save("notice_data", notiData.id.ToString(), dateString);

        ClosePopup(true);
    }

    public void OnBtnSelect_NoticeView()
    {
        UnityEngine.Application.OpenURL(notiData.linked_url);
    }

    void DontSeeAgainChecked()
    {
    }
}
