/*
 * On start, collects text, image, button and canvas components from its own GameObject and
 * registers each one found with the scene's LoadSceneScript. This lets the loader drive the
 * progress display and the wait-for-user button.
 */
using UnityEngine;
using UnityEngine.UI;

public class LSSAssetsFinder : MonoBehaviour
{	
    Text txtProgress;			
	Image imgProgressBar;		
	Button btnWaitForUser;		
	Canvas canvas;			

    void Start()
    {
        txtProgress = GetComponent<Text>();
        btnWaitForUser = GetComponent<Button>();
        canvas = GetComponent<Canvas>();


        // An Image on an object that also has a Button is never registered as the progress bar.
        if (btnWaitForUser == null)
        {
            imgProgressBar = GetComponent<Image>();
        }

        var sceneLoader = FindObjectOfType<LoadSceneScript>();
        // Without a loader nothing is reset or registered, and the button gets no click listener.
        if (sceneLoader == null)
            return;

        if (txtProgress != null)
        {
            // Text and fill are reset to empty and zero before being handed to the loader.
            txtProgress.text = string.Empty;
            sceneLoader.SetProgressText(txtProgress);
        }
        if (imgProgressBar != null)
        {
            imgProgressBar.fillAmount = 0;
            sceneLoader.SetProgressBarImage(imgProgressBar);
        }
        if (btnWaitForUser != null)
        {
            btnWaitForUser.onClick.AddListener(() => OnClickButton());
            sceneLoader.SetBtnWaitForUser(btnWaitForUser);
        }
        if (canvas != null)
        {
            sceneLoader.SetCanvasTransform(canvas.transform);
        }

    }

    void OnClickButton()
    {
        // The loader is looked up again at click time rather than cached from Start.
        if (btnWaitForUser != null)
            FindObjectOfType<LoadSceneScript>().HideCanvas();
    }

}
