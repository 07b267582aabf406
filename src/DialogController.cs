/*
 * Shows in-game text in three forms: short comments that slide in on a container, dialogue boxes
 * with two faces, and monologue boxes, plus a brief action line. SetDialogMessage clears the
 * previous state, splits the text into pages and picks a mode, then Next shows one page, runs its
 * embedded commands, starts its voice clip with Next as the callback and saves the state to
 * PersistentData. Update counts down comment pages, eases the comment container back to rest and,
 * once it has arrived, turns the page or closes through DialogReset; dialogue and monologue pages
 * turn only through Next. The static methods act on the instance stored in a static field, which
 * only CheckSavedMessage sets, so they do nothing before it has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogController : MonoBehaviour
{
  public AudioClip textSound;

  /// <summary>
  /// Stays 0 except on the phone layout; it is the base of the comment container's target offset in
  /// SetText.
  /// </summary>
  private static float SPACING_ABOVE_COMMENT;
  /// <summary>
  /// Depth the action box is pinned to every Update: the box's own local z from the scene, or 42 on
  /// the phone layout.
  /// </summary>
  private static float ACTION_Z_POSITION;
  /// <summary>
  /// Base seconds a page stays up, before the language's per-character time is added in Next.
  /// </summary>
  private static float INIT_MSG_TIME = 1f;
  /// <summary>
  /// Seconds an action message stays before Update blanks it.
  /// </summary>
  private static float ACTION_TIME = 2f;
  /// <summary>
  /// Wrap widths handed to HelperFuncs.LineSplit for the dialogue and monologue boxes.
  /// </summary>
  private static float MAX_DIALOG_WIDTH = 57f;
  private static float MAX_MONOLOG_WIDTH = 65f;
  /// <summary>
  /// Height of one text line; sets both the comment container's slide distance and the background
  /// depth.
  /// </summary>
  private static float LINE_HEIGHT = 2.05f;
  private static float SCROLL_ELASTIC_SPEED = 6f;
  private static float FONT_HORIZONTAL_SCALE = 1f;
  private static float SPACING_BELOW_DIALOG = 0.18f;
  /// <summary>
  /// Inset from the screen's right edge for the comment and action boxes.
  /// </summary>
  private static float BORDER_OFFSET_X = 0.16f;
  /// <summary>
  /// Scene object whose x position bounds the comment wrap width in SetText.
  /// </summary>
  private static string TEXT_SPLIT_MARKER_NAME = "text_split_marker";

  /// <summary>
  /// Index of the page Next shows next; it moves past a page only after that page has been saved.
  /// </summary>
  private int messageIdx;
  /// <summary>
  /// Number suffix of the next voice file; pages with empty text do not use one up.
  /// </summary>
  private int nextVoiceIdx;
  /// <summary>
  /// Comment index from CommentsParser, saved so a load can fetch the same text again.
  /// </summary>
  private int textID;
  private bool shouldReset;
  /// <summary>
  /// When false, a comment whose time is up slides away but is neither turned nor closed.
  /// </summary>
  private bool shouldDoActionOnMessageGone;
  private bool checkedSavedState;
  /// <summary>
  /// While true, a timed-out comment stays up until the voice callback or HideMessage releases it.
  /// </summary>
  private bool isWaitingOnVoiceFile;
  private float messageTimeLeft;
  private float actionTimeLeft;
  private float messageTime;
  /// <summary>
  /// Half the visible width in this object's local units; for example orthographic size 5, aspect
  /// 1.778 and scale 1 give 8.89.
  /// </summary>
  private float edge;
  private ClickableObject messageObj;
  private string[] message;
  private bool wasLastVoice2D;
  private float lastVoiceDelay;
  private MessageType messageType;
  private GameObject textSplitMarker;
  /// <summary>
  /// Depth the comment container eases toward; 0 is its resting, hidden position.
  /// </summary>
  private float containerTargetPos;
  private GameObject commentBox;
  private GameObject dialogBox;
  private GameObject monologBox;
  private GameObject actionBox;
  private GameObject nextButton;
  private GameObject containerComments;
  private GameObject containerDialog;
  private GameObject containerMonolog;
  private GameObject backgroundDialog;
  private GameObject backgroundMonolog;
  private static DialogController dialogController;
  private DialogDone dialogDoneCallback;
  private float fontSizeScale = 1f;
  private string npcFace = string.Empty;
  private string messageObjName = string.Empty;
  /// <summary>
  /// "none" means no inventory item is involved, which keeps the item out of the voice file name.
  /// </summary>
  private string inventoryItem = "none";
  /// <summary>
  /// After-commands of the current dialogue or monologue page; the next call to Next runs them
  /// first.
  /// </summary>
  private string afterCommands = string.Empty;
  private string lastVoiceFilename = string.Empty;

  public delegate void DialogDone();

  /// <summary>
  /// Update's countdown runs only for SIMPLE and MULTIPAGE; DIALOG and MONOLOG wait for Next.
  /// </summary>
  private enum MessageType
  {
    NONE = 0,
    SIMPLE = 1,
    MULTIPAGE = 2,
    DIALOG = 3,
    MONOLOG = 4,
  }

  /// <summary>
  /// For a comment, the next Update that finds it gone closes everything through DialogReset
  /// instead of turning the page.
  /// </summary>
  public static void Reset()
  {
    if (dialogController)
    {
      dialogController.shouldReset = true;
      HideMessage(true);
    }
  }

  /// <summary>
  /// Zeroing the timer makes Update slide the comment away; with performAction false it is not
  /// turned or closed afterwards.
  /// </summary>
  public static void HideMessage(bool performAction = true)
  {
    if (dialogController)
    {
      dialogController.shouldDoActionOnMessageGone = performAction;
      dialogController.messageTimeLeft = 0f;
      dialogController.isWaitingOnVoiceFile = false;
    }
  }

  public static bool IsDialogueWindowOnScreen()
  {
    if (dialogController)
    {
      return dialogController.messageType == MessageType.DIALOG || dialogController.messageType == MessageType.MONOLOG;
    }
    return false;
  }

  /// <summary>
  /// The shown dialogue's or monologue's next button, which turns its page; null when none is on show.
  /// </summary>
  public static GameObject GetNextButton()
  {
    return IsDialogueWindowOnScreen() ? dialogController.nextButton : null;
  }

  /// <summary>
  /// Runs the restore at most once per instance, since CheckSavedDialogMessage sets
  /// checkedSavedState once it finishes.
  /// </summary>
  public static void CheckSavedMessage()
  {
    dialogController = FindObjectOfType<DialogController>();
    if (dialogController != null)
    {
      dialogController.CheckSavedDialogMessage();
    }
  }

  /// <summary>
  /// Turning voices on replays the last file, as 2D when it was 2D and a dialogue window is up,
  /// otherwise as 3D at the speaking object; turning them off restarts the full page timer so the
  /// text stays readable without the voice.
  /// </summary>
  public static void OnMuteButtonPressed(bool didTurnOnVoices)
  {
    if (didTurnOnVoices)
    {
      if (dialogController)
      {
        if (dialogController.wasLastVoice2D && IsDialogueWindowOnScreen())
        {
          dialogController.isWaitingOnVoiceFile = VoiceController.Play2DSound(dialogController.lastVoiceFilename, dialogController.lastVoiceDelay, dialogController.Next, false);
        }
        else if (dialogController.messageObj)
        {
          dialogController.isWaitingOnVoiceFile = VoiceController.Play3DSound(dialogController.lastVoiceFilename, dialogController.messageObj.transform.position, dialogController.lastVoiceDelay, dialogController.Next, false);
        }
      }
    }
    else
    {
      VoiceController.Stop();
      if (dialogController)
      {
        dialogController.messageTimeLeft = dialogController.messageTime;
        dialogController.isWaitingOnVoiceFile = false;
        dialogController.shouldDoActionOnMessageGone = true;
      }
    }
  }

  public void Start()
  {
    // The phone layout gets taller lines and bigger, narrower glyphs; these statics are shared, so
    // they stay changed for every later instance.
    if (Game.LAYOUT == LayoutType.PHONE)
    {
      LINE_HEIGHT = 2.87f;
      fontSizeScale = 1.4f;
      FONT_HORIZONTAL_SCALE = 0.92f;
      ACTION_Z_POSITION = 42f;
      SPACING_ABOVE_COMMENT = 0.7f;
    }
    // The HD character size multiplies onto the base of 1, or 1.4 on phone.
    fontSizeScale *= Game.HD_FONT_CHARACTER_SIZE;

    // Iterating a Transform yields its direct children; each box found by name gets the horizontal
    // squash, character size and the language's line spacing.
    foreach (Transform child in gameObject.GetComponentInChildren<Transform>())
    {
      switch (child.name)
      {
        case "commentBoxContainer":
          containerComments = child.gameObject;
          commentBox = child.Find("commentbox").gameObject;
          commentBox.transform.localScale = new Vector3(commentBox.transform.localScale.x * FONT_HORIZONTAL_SCALE, commentBox.transform.localScale.y, commentBox.transform.localScale.z);
          commentBox.GetComponent<TextMesh>().characterSize = fontSizeScale;
          commentBox.GetComponent<TextMesh>().lineSpacing = Game.GetSelectedLanguageInfo().lineSpacing;
          break;
        case "dialogBoxContainer":
          containerDialog = child.gameObject;
          backgroundDialog = child.Find("background").gameObject;
          dialogBox = child.Find("dialogbox").gameObject;
          dialogBox.transform.localScale = new Vector3(dialogBox.transform.localScale.x * FONT_HORIZONTAL_SCALE, dialogBox.transform.localScale.y, dialogBox.transform.localScale.z);
          dialogBox.GetComponent<TextMesh>().characterSize = fontSizeScale;
          dialogBox.GetComponent<TextMesh>().lineSpacing = Game.GetSelectedLanguageInfo().lineSpacing;
          break;
        case "monologBoxContainer":
          containerMonolog = child.gameObject;
          backgroundMonolog = child.Find("background").gameObject;
          monologBox = child.Find("monologbox").gameObject;
          monologBox.transform.localScale = new Vector3(monologBox.transform.localScale.x * FONT_HORIZONTAL_SCALE, monologBox.transform.localScale.y, monologBox.transform.localScale.z);
          monologBox.GetComponent<TextMesh>().characterSize = fontSizeScale;
          monologBox.GetComponent<TextMesh>().lineSpacing = Game.GetSelectedLanguageInfo().lineSpacing;
          break;
        case "actionbox":
          actionBox = child.gameObject;
          // Only off phone does the scene's own action box depth become the pinned depth; on phone
          // the box is moved to 42 instead.
          if (Game.LAYOUT != LayoutType.PHONE)
          {
            ACTION_Z_POSITION = actionBox.transform.localPosition.z;
          }
          actionBox.transform.localScale = new Vector3(actionBox.transform.localScale.x * FONT_HORIZONTAL_SCALE, actionBox.transform.localScale.y, actionBox.transform.localScale.z);
          actionBox.GetComponent<TextMesh>().characterSize = fontSizeScale;
          actionBox.GetComponent<TextMesh>().lineSpacing = Game.GetSelectedLanguageInfo().lineSpacing;
          if (Game.LAYOUT == LayoutType.PHONE)
          {
            actionBox.transform.localPosition = new Vector3(actionBox.transform.localPosition.x, actionBox.transform.localPosition.y, ACTION_Z_POSITION);
          }
          break;
      }
    }

    edge = Camera.main.orthographicSize * Camera.main.aspect / transform.localScale.x;
  }

  public void Update()
  {
    // Blanks the action line once its time runs out.
    if (actionTimeLeft > 0f)
    {
      actionTimeLeft -= Time.deltaTime;
      if (actionTimeLeft <= 0f)
      {
        actionBox.GetComponent<TextMesh>().text = string.Empty;
      }
    }

    // Eases the container every frame, also while nothing is shown, so a retract keeps going after
    // the page changes.
    float containerZ = iTween.FloatUpdate(containerComments.transform.localPosition.z, containerTargetPos, SCROLL_ELASTIC_SPEED);
    containerComments.transform.localPosition = new Vector3(0f, 0f, containerZ);

    if (messageType != MessageType.NONE && messageType != MessageType.DIALOG && messageType != MessageType.MONOLOG)
    {
      messageTimeLeft -= Time.deltaTime;
      if (!isWaitingOnVoiceFile && messageTimeLeft <= 0f)
      {
        containerTargetPos = 0f;
        // Acts only once the container is within 0.1 of rest, so the slide-out finishes before the
        // next page or the close.
        if (Mathf.Abs(containerTargetPos - containerComments.transform.localPosition.z) < 0.1f)
        {
          lastVoiceFilename = string.Empty;
          if (shouldDoActionOnMessageGone)
          {
            if (shouldReset)
            {
              DialogReset();
            }
            else if (message != null && messageIdx < message.Length)
            {
              Next(false);
            }
            else
            {
              // The last page has run out: close, which calls the callback.
              DialogReset();
            }
          }
        }
      }
    }

    // Recomputed each frame so the boxes follow aspect changes, kept on the right edge minus the
    // inset.
    edge = Camera.main.orthographicSize * Camera.main.aspect / transform.localScale.x;
    commentBox.transform.localPosition = new Vector3(edge - BORDER_OFFSET_X, commentBox.transform.localPosition.y, commentBox.transform.localPosition.z);
    actionBox.transform.localPosition = new Vector3(edge - BORDER_OFFSET_X, actionBox.transform.localPosition.y, ACTION_Z_POSITION);
  }

  public void OnDestroy()
  {
    textSound = null;
    message = null;
    commentBox = null;
    dialogBox = null;
    monologBox = null;
    actionBox = null;
    nextButton = null;
    containerComments = null;
    containerDialog = null;
    containerMonolog = null;
    backgroundDialog = null;
    backgroundMonolog = null;
    dialogDoneCallback = null;
  }

  /// <summary>
  /// Page 0 holds "npcFace;playerFace" and needs the semicolon; each name loads the texture "face_"
  /// plus the name, and an empty player face falls back to face_joe. Callers start at page 1 to
  /// skip this header.
  /// </summary>
  private void ActivateDialog()
  {
    containerDialog.SetActive(true);
    nextButton = GameObject.Find("newcam/camera/dialog/dialogBoxContainer/next");
    ListenToNextButton();
    messageType = MessageType.DIALOG;

    string[] faces = message[0].Split(';');
    npcFace = faces[0].Trim();
    string playerFace = faces[1].Trim();

    GameObject.Find("newcam/camera/dialog/dialogBoxContainer/npc").GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("face_" + npcFace);
    if (playerFace != string.Empty)
    {
      GameObject.Find("newcam/camera/dialog/dialogBoxContainer/joe").GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("face_" + playerFace);
    }
    else
    {
      GameObject.Find("newcam/camera/dialog/dialogBoxContainer/joe").GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("face_joe");
    }
  }

  /// <summary>
  /// Monologues have no faces; callers still skip page 0.
  /// </summary>
  private void ActivateMonolog()
  {
    containerMonolog.SetActive(true);
    nextButton = GameObject.Find("newcam/camera/dialog/monologBoxContainer/next");
    ListenToNextButton();
    messageType = MessageType.MONOLOG;
  }

  /// <summary>
  /// A click on the shown box's next button turns the page.
  /// </summary>
  private void ListenToNextButton()
  {
    ClickableGenericButton button = nextButton ? nextButton.GetComponent<ClickableGenericButton>() : null;
    if (button)
    {
      button.onClickedCallback = OnNextClicked;
    }
  }

  /// <summary>
  /// Adapts Next to the button's parameterless callback, so commands always run on a click.
  /// </summary>
  private void OnNextClicked()
  {
    Next();
  }

  /// <summary>
  /// One page gives SIMPLE, more than one gives MULTIPAGE.
  /// </summary>
  private void ActivateSimple()
  {
    containerComments.SetActive(true);
    if (message.Length > 1)
    {
      messageType = MessageType.MULTIPAGE;
    }
    else
    {
      messageType = MessageType.SIMPLE;
    }
  }

  /// <summary>
  /// Returns only the text between the first '[' and the next ']', so "x[a;b]y" gives "a;b"; with
  /// no '[' or no closing ']' the input comes back unchanged.
  /// </summary>
  private string RemoveBrackets(string stringWithBrackets)
  {
    if (stringWithBrackets.IndexOf("[") > -1)
    {
      int start = stringWithBrackets.IndexOf("[") + 1;
      int end = stringWithBrackets.IndexOf("]", start);
      if (end != -1)
      {
        return stringWithBrackets.Substring(start, end - start);
      }
    }
    return stringWithBrackets;
  }

  private void CheckSavedDialogMessage()
  {
    if (checkedSavedState)
    {
      return;
    }

    // An empty saved object name means no text was open, so nothing is restored.
    messageObjName = PersistentData.GetString(PersistentData.DIALOG_CONTROLLER_MESSAGE_OBJ);
    if (messageObjName != string.Empty)
    {
      CommentsParser parser = FindObjectOfType<CommentsParser>();
      if (parser == null)
      {
        // Returns before checkedSavedState is set, so a later call tries again.
        return;
      }

      inventoryItem = PersistentData.GetString(PersistentData.DIALOG_CONTROLLER_MESSAGE_INV_OBJ);
      messageIdx = PersistentData.GetInt(PersistentData.DIALOG_CONTROLLER_MESSAGE_IDX);
      nextVoiceIdx = PersistentData.GetInt(PersistentData.DIALOG_CONTROLLER_VOICE_IDX);
      lastVoiceFilename = PersistentData.GetString(PersistentData.DIALOG_CONTROLLER_VOICE_FILENAME);
      lastVoiceDelay = PersistentData.GetFloat(PersistentData.DIALOG_CONTROLLER_VOICE_DELAY);
      messageType = (MessageType)PersistentData.GetInt(PersistentData.DIALOG_CONTROLLER_MESSAGE_TYPE);
      textID = PersistentData.GetInt(PersistentData.DIALOG_COMMENTS_INDEX);
      parser.SetTextId(textID);

      GameObject savedObj = GameObject.Find(messageObjName);
      if (savedObj)
      {
        messageObj = savedObj.GetComponent<ClickableObject>();
        // The object's next click goes on with the comment after the saved one.
        messageObj.SetCommentIndex(textID + 1);
      }

      // The text is fetched again from the parser by object, item and index instead of being
      // saved; lines are split on newlines and then on '@' and flattened into one page list.
      message = parser.GetText(messageObjName, inventoryItem, textID).Trim().Split('\n');
      List<string> lines = new List<string>();
      for (int i = 0; i < message.Length; i++)
      {
        foreach (string part in message[i].Split('@'))
        {
          lines.Add(part);
        }
      }
      message = lines.ToArray();

      afterCommands = PersistentData.GetString(PersistentData.DIALOG_CONTROLLER_SAVED_COMMANDS);

      // The saved index points at the page that was on screen, as Next saves before moving on, so
      // Next(true) shows it again and matches its voice number without running its commands.
      if (messageType == MessageType.DIALOG)
      {
        message[0] = message[0].Substring("[dialogue]".Length);
        ActivateDialog();
        Next(true);
      }
      else if (messageType == MessageType.MONOLOG)
      {
        message[0] = message[0].Substring("[monologue]".Length);
        ActivateMonolog();
        Next(true);
      }
      else
      {
        ActivateSimple();
        // A restored comment runs out and closes as a new one does (SetDialogMessage's reset
        // sets this flag).
        shouldDoActionOnMessageGone = true;
        Next(true);
      }
    }
    checkedSavedState = true;
  }

  /// <summary>
  /// With no message, an empty object name and "none" are stored, so a later restore does nothing.
  /// </summary>
  private void SaveState()
  {
    if (message != null)
    {
      PersistentData.SetString(PersistentData.DIALOG_CONTROLLER_MESSAGE_OBJ, messageObjName);
      PersistentData.SetString(PersistentData.DIALOG_CONTROLLER_MESSAGE_INV_OBJ, inventoryItem);
    }
    else
    {
      PersistentData.SetString(PersistentData.DIALOG_CONTROLLER_MESSAGE_OBJ, string.Empty);
      PersistentData.SetString(PersistentData.DIALOG_CONTROLLER_MESSAGE_INV_OBJ, "none");
    }
    PersistentData.SetInt(PersistentData.DIALOG_COMMENTS_INDEX, textID);
    PersistentData.SetInt(PersistentData.DIALOG_CONTROLLER_MESSAGE_IDX, messageIdx);
    PersistentData.SetInt(PersistentData.DIALOG_CONTROLLER_VOICE_IDX, nextVoiceIdx);
    PersistentData.SetString(PersistentData.DIALOG_CONTROLLER_VOICE_FILENAME, lastVoiceFilename);
    PersistentData.SetFloat(PersistentData.DIALOG_CONTROLLER_VOICE_DELAY, lastVoiceDelay);
    PersistentData.SetInt(PersistentData.DIALOG_CONTROLLER_MESSAGE_TYPE, (int)messageType);
    PersistentData.SetString(PersistentData.DIALOG_CONTROLLER_SAVED_COMMANDS, afterCommands);
  }

  /// <summary>
  /// Hides every box, clears page, voice and timer state, fires the callback, and finally saves the
  /// closed state.
  /// </summary>
  private void DialogReset()
  {
    containerDialog.SetActive(false);
    containerMonolog.SetActive(false);
    containerComments.SetActive(false);
    nextButton = null;
    message = null;
    messageIdx = 0;
    nextVoiceIdx = 0;
    shouldDoActionOnMessageGone = true;
    shouldReset = false;
    isWaitingOnVoiceFile = false;
    messageTimeLeft = 0f;
    messageType = MessageType.NONE;
    messageObjName = string.Empty;
    inventoryItem = string.Empty;
    containerTargetPos = 0f;
    lastVoiceFilename = string.Empty;
    // The callback is cleared before it runs, so it fires only once per dialog even when it
    // starts the next one.
    DialogDone done = dialogDoneCallback;
    dialogDoneCallback = null;
    if (done != null)
    {
      done();
    }
    SaveState();
  }

  /// <summary>
  /// Dialogue and monologue wrap to fixed widths; comments wrap to the world distance between the
  /// comment box and the split marker and set the slide target, for example 3 lines off phone give
  /// 0 + 3 × 2.05 = 6.15.
  /// </summary>
  private void SetText(string textToSet)
  {
    TextMesh textMesh = null;
    int lineCount = 0;
    if (messageType == MessageType.DIALOG)
    {
      textMesh = dialogBox.GetComponent<TextMesh>();
      textToSet = HelperFuncs.LineSplit(textToSet, textMesh, MAX_DIALOG_WIDTH, out lineCount);
    }
    else if (messageType == MessageType.MONOLOG)
    {
      textMesh = monologBox.GetComponent<TextMesh>();
      textToSet = HelperFuncs.LineSplit(textToSet, textMesh, MAX_MONOLOG_WIDTH, out lineCount);
    }
    else
    {
      if (!textSplitMarker)
      {
        textSplitMarker = GameObject.Find(TEXT_SPLIT_MARKER_NAME);
      }
      textMesh = commentBox.GetComponent<TextMesh>();
      float splitWidth = commentBox.transform.position.x - textSplitMarker.transform.position.x;
      textToSet = HelperFuncs.LineSplit(textToSet, textMesh, splitWidth, out lineCount);
      containerTargetPos = SPACING_ABOVE_COMMENT;
      containerTargetPos += lineCount * LINE_HEIGHT;
    }

    // Both backgrounds grow with the line count, at least 1: 6 lines give 6 × 2.05 / 10 + 0.18 =
    // 1.41, and the next line moves them down by (1.41 − 1) × 10 / 2 = 2.05, half of the growth,
    // so one edge stays put.
    backgroundDialog.transform.localScale = new Vector3(backgroundDialog.transform.localScale.x, backgroundDialog.transform.localScale.y, Mathf.Max(lineCount * LINE_HEIGHT / 10f + SPACING_BELOW_DIALOG, 1f));
    backgroundDialog.transform.localPosition = new Vector3(backgroundDialog.transform.localPosition.x, -(backgroundDialog.transform.localScale.z - 1f) * 10f / 2f, backgroundDialog.transform.localPosition.z);
    backgroundMonolog.transform.localScale = new Vector3(backgroundMonolog.transform.localScale.x, backgroundMonolog.transform.localScale.y, Mathf.Max(lineCount * LINE_HEIGHT / 10f + SPACING_BELOW_DIALOG, 1f));
    backgroundMonolog.transform.localPosition = new Vector3(backgroundMonolog.transform.localPosition.x, -(backgroundMonolog.transform.localScale.z - 1f) * 10f / 2f, backgroundMonolog.transform.localPosition.z);

    // Empty text leaves the mesh with its old text and retracts the comment container.
    if (textToSet == string.Empty)
    {
      containerTargetPos = 0f;
      return;
    }
    textMesh.text = textToSet;
  }

  /// <summary>
  /// "joe" shows the player face; any other head shows the NPC face.
  /// </summary>
  private void SetDialogHead(string toShow)
  {
    if (toShow == "joe")
    {
      GameObject.Find("newcam/camera/dialog/dialogBoxContainer/joe").GetComponent<Renderer>().enabled = true;
      GameObject.Find("newcam/camera/dialog/dialogBoxContainer/npc").GetComponent<Renderer>().enabled = false;
    }
    else
    {
      GameObject.Find("newcam/camera/dialog/dialogBoxContainer/joe").GetComponent<Renderer>().enabled = false;
      GameObject.Find("newcam/camera/dialog/dialogBoxContainer/npc").GetComponent<Renderer>().enabled = true;
    }
  }

  /// <summary>
  /// Unlocks an achievement when one of the listed objects shows the listed comment index;
  /// SetDialogMessage calls it with the parser's text id.
  /// </summary>
  public static void CheckDialogAchievementHack(string objName, int commentIndex)
  {
    switch (objName)
    {
      case "wanted_posters":
        if (commentIndex == 7)
        {
          AchievementsController.Unlock(Achievement.CHAP02_SUSPECT_ZERO);
        }
        break;
      case "trash_can_empty":
        if (commentIndex == 2)
        {
          AchievementsController.Unlock(Achievement.CHAP04_HOBO);
        }
        break;
      case "shelves_future":
        if (commentIndex == 3)
        {
          AchievementsController.Unlock(Achievement.CHAP07_DEAR_DIARY);
        }
        break;
      case "burnt_office_inventory":
        if (commentIndex == 2)
        {
          AchievementsController.Unlock(Achievement.CHAP08_EVIDENCE_TAMPERING);
        }
        break;
      case "file_drawers":
        if (commentIndex == 2)
        {
          AchievementsController.Unlock(Achievement.CHAP09_HOST_OF_THE_AIR);
        }
        break;
    }
  }

  /// <summary>
  /// Unlocks an achievement by the name of the dialogue that has just ended; Next calls it after
  /// closing.
  /// </summary>
  public static void CheckDialogAchievementHack()
  {
    CommentsParser parser = FindObjectOfType<CommentsParser>();
    if (parser)
    {
      switch (parser.GetDialogOrMonologName())
      {
        case "dialogue_boss_01":
          AchievementsController.Unlock(Achievement.CHAP01_WORKING_FOR_THE_MAN);
          break;
        case "dialogue_bartender_15":
          AchievementsController.Unlock(Achievement.CHAP08_MIXOLOGY);
          break;
        case "dialogue_lambert_04":
          AchievementsController.Unlock(Achievement.CHAP09_DEJA_VU);
          break;
      }
    }
  }

  public void Next(bool isLoading = false)
  {
    if (Game.DEBUG_BUILD)
    {
      Debug.Log("(" + GetType() + ") - Next(" + isLoading + ")");
    }

    // The previous page's after-commands run before the end check, so those of the last page also
    // run when the window closes; a load skips them.
    if (afterCommands != string.Empty && !isLoading)
    {
      afterCommands = RemoveBrackets(afterCommands);
      ClickableObject.ExecuteCommands(afterCommands);
      afterCommands = string.Empty;
    }

    // Past the last page, dialogues and monologues close at once, while comments get a zero timer
    // so Update slides them away and then closes them.
    if (message == null || messageIdx >= message.Length)
    {
      isWaitingOnVoiceFile = false;
      if (messageType == MessageType.DIALOG || messageType == MessageType.MONOLOG)
      {
        VoiceController.Stop();
        DialogReset();
        CheckDialogAchievementHack();
      }
      else
      {
        shouldDoActionOnMessageGone = true;
        messageTimeLeft = 0f;
      }
      return;
    }

    if (messageType != MessageType.DIALOG && messageType != MessageType.MONOLOG && nextButton != null && messageIdx >= message.Length - 1)
    {
      nextButton.SetActive(false);
    }

    string text = message[messageIdx];
    string commands = string.Empty;
    lastVoiceDelay = 0f;
    lastVoiceFilename = string.Empty;

    if (messageType == MessageType.DIALOG)
    {
      // A dialogue page is "head;text;commands;afterCommands;delay", for example
      // "joe;Hello;[a];[b];1,5" gives head joe, text Hello and a delay of 1.5 once the comma
      // becomes a point; a failed parse leaves the delay at 0.
      string[] parts = message[messageIdx].Trim().Split(';');
      string head = parts[0];
      SetDialogHead(head);
      text = parts.Length > 1 ? parts[1] : string.Empty;
      commands = parts.Length > 2 ? parts[2] : string.Empty;
      afterCommands = parts.Length > 3 ? parts[3] : string.Empty;
      string delay = parts.Length > 4 ? parts[4] : string.Empty;
      delay = delay.Replace(',', '.');
      float.TryParse(delay, out lastVoiceDelay);
    }

    if (messageType == MessageType.MONOLOG)
    {
      // Same layout as a dialogue page, with the first field ignored.
      string[] parts = message[messageIdx].Trim().Split(';');
      text = parts.Length > 1 ? parts[1] : string.Empty;
      commands = parts.Length > 2 ? parts[2] : string.Empty;
      afterCommands = parts.Length > 3 ? parts[3] : string.Empty;
      string delay = parts.Length > 4 ? parts[4] : string.Empty;
      delay = delay.Replace(',', '.');
      float.TryParse(delay, out lastVoiceDelay);
    }

    // The first bracket block in the text is run as commands unless loading, then cut out with its
    // brackets: in "Hi [x] there" the block spans index 3 to 5, so x runs and the text becomes "Hi
    // there".
    if (text.IndexOf("[") > -1)
    {
      int start = text.IndexOf("[") + 1;
      int end = text.IndexOf("]", start);
      if (end != -1)
      {
        string bracketCommands = text.Substring(start, end - start);
        if (!isLoading)
        {
          ClickableObject.ExecuteCommands(bracketCommands);
        }
        text = text.Remove(start - 1, end - start + 2);
      }
    }

    if (commands != string.Empty && !isLoading)
    {
      commands = RemoveBrackets(commands);
      ClickableObject.ExecuteCommands(commands);
    }

    CommentsParser parser = FindObjectOfType<CommentsParser>();
    if (parser)
    {
      bool isDialogOrMonolog = messageType == MessageType.DIALOG || messageType == MessageType.MONOLOG;
      if (text != string.Empty)
      {
        // The name is voice.en.chapter, then the level number, then the dialogue name, or item and
        // object, or the object alone, and a two-digit index; level 3, object door and index 4
        // give "voice.en.chapter3.door.04".
        lastVoiceFilename = "voice.en";
        lastVoiceFilename = lastVoiceFilename + ".chapter" + parser.GetLevelNumber();
        if (isDialogOrMonolog)
        {
          lastVoiceFilename = lastVoiceFilename + "." + parser.GetDialogOrMonologName();
        }
        else if (inventoryItem != "none")
        {
          lastVoiceFilename = lastVoiceFilename + "." + inventoryItem + "." + messageObjName;
        }
        else
        {
          lastVoiceFilename = lastVoiceFilename + "." + messageObjName;
        }
        lastVoiceFilename = lastVoiceFilename + "." + (nextVoiceIdx < 10 ? "0" : string.Empty) + nextVoiceIdx;

        if (!Game.DISABLE_VOICE_SOUNDS)
        {
          // Dialogue, monologue, or a missing object plays the voice flat; otherwise it plays
          // positioned at the object.
          if (isDialogOrMonolog || !messageObj)
          {
            wasLastVoice2D = true;
            isWaitingOnVoiceFile = VoiceController.Play2DSound(lastVoiceFilename, lastVoiceDelay, Next, false);
          }
          else if (messageObj)
          {
            wasLastVoice2D = false;
            isWaitingOnVoiceFile = VoiceController.Play3DSound(lastVoiceFilename, messageObj.transform.position, lastVoiceDelay, Next, false);
          }
        }
        else
        {
          // Without a voice, the page timer alone decides when the comment moves on.
          shouldDoActionOnMessageGone = true;
          isWaitingOnVoiceFile = false;
        }
      }
      else
      {
        shouldDoActionOnMessageGone = true;
        isWaitingOnVoiceFile = false;
      }
    }

    SetText(text.Trim());
    // With a per-character time of 0.05, 40 characters stay up for 1 + 0.05 × 40 = 3 seconds.
    messageTime = INIT_MSG_TIME + Game.GetSelectedLanguageInfo().charTime * text.Length;
    messageTimeLeft = messageTime;
    // Saved before the index moves on, so a restore shows this same page again.
    SaveState();
    messageIdx++;
    if (text != string.Empty)
    {
      nextVoiceIdx++;
    }
  }

  /// <summary>
  /// Farsi text is reshaped by ArabicFixer first; the message shows for ACTION_TIME seconds, and
  /// video recording builds show none.
  /// </summary>
  public void SetActionMessage(string msg)
  {
    if (Game.VIDEO_RECORDING_BUILD)
    {
      return;
    }
    if (Game.GetSelectedLanguage() == GameLanguage.FARSI)
    {
      msg = ArabicSupport.ArabicFixer.Fix(msg, false, false);
    }
    actionBox.GetComponent<TextMesh>().text = msg;
    actionTimeLeft = ACTION_TIME;
  }

  /// <summary>
  /// obj must not be null, as its name is read.
  /// </summary>
  public void SetDialogMessage(ClickableObject obj, string msg, string invItem, DialogDone callback = null)
  {
    // The reset fires and clears a previous dialog's callback, so only this call's callback
    // fires from DialogReset later.
    DialogReset();
    dialogDoneCallback = callback;
    VoiceController.Stop();

    messageObj = obj;
    messageObjName = obj.name;
    inventoryItem = invItem;
    // Comment pages are separated by '@'.
    message = msg.Trim().Split('@');

    if (message[0].StartsWith("[dialogue]"))
    {
      message = message[0].Substring("[dialogue]".Length).Split('\n');
      messageIdx = 1;
      nextVoiceIdx = 1;
      ActivateDialog();
      Next(false);
    }
    else if (message[0].StartsWith("[monologue]"))
    {
      message = message[0].Substring("[monologue]".Length).Split('\n');
      messageIdx = 1;
      nextVoiceIdx = 1;
      ActivateMonolog();
      Next(false);
    }
    else
    {
      // Comments number their voice files from the parser's text id; video recording builds still
      // check achievements but show nothing.
      CommentsParser parser = FindObjectOfType<CommentsParser>();
      textID = parser.GetTextId();
      nextVoiceIdx = textID;
      CheckDialogAchievementHack(messageObjName, textID);
      if (!Game.VIDEO_RECORDING_BUILD)
      {
        ActivateSimple();
        Next(false);
      }
    }
  }
}
