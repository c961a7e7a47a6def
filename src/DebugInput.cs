/*
 * Maps keyboard keys to debug actions on the game's static singletons, such as screenshots, extra
 * balls, forced game over, task completion, world switching and test server calls. Only B, D, R
 * and A sit inside the GameManager null check. G and S run only once GameMem reports the player as
 * initialised.
 */
using UnityEngine;

public class DebugInput : MonoBehaviour
{
    Vector2 screenXY;
    string screen;

    private void Start()
    {
        screenXY = new Vector2(Screen.width, Screen.height);
        screen = screenXY.x + "x" + screenXY.y;
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Z))
        {
            System.DateTime dt = System.DateTime.Now;
            string formatted = string.Format("{0:yyyy-MM-dd_H-m-s}", dt);
            // The name joins the screen size read once in Start, the formatted timestamp and the
            // extension, e.g. "1920x1080_" then the time and ".png".
            string n = screen + "_" + formatted + ".png";
            Application.CaptureScreenshot("SCREEN/" + n);

            Debug.Log("Take " + Application.persistentDataPath + "/" + n);
        }

        if(GameManager._GM != null)
        {
            if (Input.GetKeyDown(KeyCode.B))
            {
                GameManager._GM.AddBalls(SessionStats.PICKED_BALLS, 1);
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                KangooControl._KC.SetGameOver(true);
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                GameManager._GM.SetTimeFor(TimeForType.RHINO);
            }

            if (Input.GetKeyDown(KeyCode.A))
            {
                // Moves the player's Rigidbody 200 units along X directly, without applying any
                // force.
                KangooControl._KC.rb.position += Vector3.right * 200;
            }

        }

        if (Input.GetKeyDown(KeyCode.T)) //Выполним текущее задание
        {
            // Marks only the first incomplete task, so each press completes one task.
            foreach(Task2 t in TaskManager2._TM2.currentTaskList)
            {
                if(!t.complete)
                {
                    t.complete = true;
                    break;
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.C)) //Покажем или скроем консоль
        {
            MyConsole._MC.ShowHideConsole();
        }

        if (Input.GetKeyDown(KeyCode.L)) //Повысим уровень персонажа
        {
            LevelManager._LM.charLevel.levelCount++;
        }

        if (Input.GetKeyDown(KeyCode.O)) //Обновим доступность заданий
        {
            TaskManager2._TM2.ChangeAllTasks();
        }

        if (Input.GetKeyDown(KeyCode.W)) //Change World
        {
            WorldManager._WM.SwitchWorld();
        }

        if (Input.GetKeyDown(KeyCode.E)) //List world players
        {
            foreach(var k in WorldManager._WM.worldsPlayersList)
                Debug.Log("player>" + k.Key);
        }

        // The same T key also fires this on release, so one press completes a task and then plays
        // the shop tutorial if it exists.
        if(Input.GetKeyUp(KeyCode.T))
        {
            if (TutorFirstShop._TFS)
                TutorFirstShop._TFS.Play();
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            MainAD._MA.Show();
        }

        if (Input.GetKeyDown(KeyCode.I) && Intro_Key._IK != null)
        {
            Intro_Key._IK.SetPreRun();
        }

        if (Input.GetKeyDown(KeyCode.G) && GameMem._GM.playerInit == ServisStatus.INIT)
        {
            PlayfabCloud._PC.GetInboxAllMessages();
        }

        if (Input.GetKeyDown(KeyCode.S) && GameMem._GM.playerInit == ServisStatus.INIT)
        {
            // Sends a test challenge to the first entry in the friends list, so that list must not
            // be empty.
            PlayerSocialManager._PSM.CreateAndSendMessage(FacebookAPI._FB.friendsList[0].PLAYFAB_ID, "Hello!", SocialMessageType.K_CHALLENGE);
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            KangaballChallenge._KC.SimulateAccept();
        }

        if (Input.GetKeyDown(KeyCode.F) && CameraFollow2._CF2 != null)
        {
            CameraFollow2._CF2.ChangeFrame();
        }
    }

}
