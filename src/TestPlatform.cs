/*
 * A debug screen for the ad calls: Update logs the touch count every frame, and OnGUI draws four
 * buttons that show or hide the feature view and the small full-screen ad.
 */
using UnityEngine;

public class TestPlatform : MonoBehaviour {

    public void Update() {
        Debug.Log("==== " + Input.touchCount);
    }

    void OnGUI() {

        // Sizes scale with the screen: the font is 5% of its height, and each button is 80% wide
        // and 10% tall, inset 10%, with tops at 5%, 17.5%, 30% and 42.5%, leaving 2.5% gaps.
        GUI.skin.button.fontSize = (int) (0.05f * Screen.height);

        Rect button1 = new Rect(
            Screen.width * 0.1f,
            Screen.height * 0.05f,
            Screen.width * 0.8f,
            Screen.height * 0.1f
            );

        if (GUI.Button(button1, "Show FeatureView")) {
            Platform.ShowFeatureView();
        }

        Rect button2 = new Rect(
                    Screen.width * 0.1f,
                    Screen.height * 0.175f,
                    Screen.width * 0.8f,
                    Screen.height * 0.1f
                    );

                if (GUI.Button(button2, "Hide FeatureView")) {
                    Platform.HideFeatureView();
                }

                Rect button3 = new Rect(
                    Screen.width * 0.1f,
                    Screen.height * 0.3f,
                    Screen.width * 0.8f,
                    Screen.height * 0.1f
                    );

                if (GUI.Button(button3, "Show FulllScreenView")) {
                    Platform.ShowFullScreenSmall();
                }

                Rect button4 = new Rect(
                    Screen.width * 0.1f,
                    Screen.height * 0.425f,
                    Screen.width * 0.8f,
                    Screen.height * 0.1f
                    );

                if (GUI.Button(button4, "Hide FulllScreenView")) {
                    Platform.HideFullScreenSmall();
                }
    }
}
