using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads SceneName and shows the progress on the parts LSSAssetsFinder registers; the wait button
/// appears once loading is done. Parts not registered yet are null.
/// </summary>
public class LoadSceneScript : MonoBehaviour
{
    public string SceneName;

    private Text _txtProgress;
    private Image _imgProgressBar;
    private Button _btnWaitForUser;
    private Transform _canvasTransform;
    private AsyncOperation _loading;

    void Start()
    {
        if (!string.IsNullOrEmpty(SceneName))
        {
            _loading = SceneManager.LoadSceneAsync(SceneName);
        }
    }

    // Progress is polled each frame.
    void Update()
    {
        if (_loading == null)
        {
            return;
        }
        if (_txtProgress != null)
        {
            _txtProgress.text = (int)(_loading.progress * 100) + " %";
        }
        if (_imgProgressBar != null)
        {
            _imgProgressBar.fillAmount = _loading.progress;
        }
        if (_btnWaitForUser != null && _loading.isDone)
        {
            _btnWaitForUser.gameObject.SetActive(true);
        }
    }

    public void SetProgressText(Text txtProgress)
    {
        _txtProgress = txtProgress;
    }

    public void SetProgressBarImage(Image imgProgressBar)
    {
        _imgProgressBar = imgProgressBar;
    }

    /// <summary>
    /// The button stays hidden until loading is done.
    /// </summary>
    public void SetBtnWaitForUser(Button btnWaitForUser)
    {
        _btnWaitForUser = btnWaitForUser;
        _btnWaitForUser.gameObject.SetActive(_loading != null && _loading.isDone);
    }

    public void SetCanvasTransform(Transform canvasTransform)
    {
        _canvasTransform = canvasTransform;
    }

    public void HideCanvas()
    {
        if (_canvasTransform != null)
        {
            _canvasTransform.gameObject.SetActive(false);
        }
    }
}
