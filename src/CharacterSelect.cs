/*
 * Builds a horizontal scroll strip with one panel and one spinning model per character prefab, and
 * treats the panel at the screen centre as the hovered one. Selections and unlocks are saved
 * through CCPlayerPrefs. Start builds the strip. LateUpdate acts only in the character select
 * state: on entry it resets hover to the saved selection, then it scales, moves and turns the
 * models each frame. Raycast, called by SetScroll and public, picks the hovered panel. The select
 * and unlock methods raise static events.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharacterSelect : MonoBehaviour {

	public GameObject[] characterPrefabs;
	public int commonCharacterCost;
	public int uncommonCharacterCost;
	public int rareCharacterCost;
	public int legendaryCharacterCost;
	public float characterSize;
	public float characterHoverSize;
	public float hoverGrowSpeed;
	public float hoverSnapSpeed;
	public float spaceWidth;
	public float rotateSpeed;
	public RectTransform scrollPanel;
	public ScrollRect scrollRect;
	public GameObject characterSelectButton;
	public GameObject characterUnlockButton;
	public Text unlockButtonText;
	public Text nameText;
	public Color lockedColour;

	/// <summary>
	/// Maps each panel to the model instanced in it; LateUpdate and InstantScaleSelected walk it to
	/// find the hovered model.
	/// </summary>
	Dictionary<RectTransform, GameObject> characterRects;
	/// <summary>
	/// Panels by prefab index, so Array.IndexOf on a raycast hit gives the character index.
	/// </summary>
	RectTransform[] characterPanels;
	bool[] critterAvailable;
	CritterAttributes.Rarity[] critterRarity;
	int selectedIndex;
	int hoverIndex;
	float rotation;

	Vector3 hoverSize;
	Vector3 normalSize;

	/// <summary>
	/// World target for the hovered model, set by Raycast.
	/// </summary>
	Vector3 hoverPanelSelectedPos;

    /// <summary>
    /// State seen in the previous LateUpdate, used to detect entering the character select state.
    /// </summary>
    UI.State uiStateCache;

	// Use this for initialization
	void Start ()
	{
		selectedIndex = CCPlayerPrefs.GetSelectedCharacterIndex();
		hoverIndex = selectedIndex;
		nameText.text = LanguageManager.Instance.GetTextValue("Character: " + characterPrefabs[hoverIndex].name);
		InitScrollPanel();
	}
	
	// Update is called once per frame
	void LateUpdate()
	{
	    if (UI.currentState == UI.State.characterSelect)
	    {
	        // Runs once per entry into the state: the spin restarts at 130 degrees and hover
	        // returns to the saved selection.
	        if (uiStateCache != UI.currentState)
	        {
	            rotation = 130.0f;
	            hoverIndex = selectedIndex;
	            nameText.text = LanguageManager.Instance.GetTextValue("Character: " +
	                                                                  characterPrefabs[hoverIndex].name);
	            UpdateUnlockButton();
	            ScrollToSelected();
	        }
	        foreach (KeyValuePair<RectTransform, GameObject> pair in characterRects)
	        {
	            if (pair.Key == characterPanels[hoverIndex])
	            {
	                if (pair.Value.transform.localScale != hoverSize)
	                {
	                    pair.Value.transform.localScale = Vector3.MoveTowards(pair.Value.transform.localScale,
	                        hoverSize, hoverGrowSpeed*Time.deltaTime);
	                }

	                // The hovered model moves in world space toward the point Raycast found, while
	                // the others return to local (0, 0, 200), since -Vector3.back is forward.
	                pair.Value.transform.position = Vector3.MoveTowards(pair.Value.transform.position,
	                    hoverPanelSelectedPos, hoverSnapSpeed*Time.deltaTime);
	            }
	            else
	            {
	                if (pair.Value.transform.localScale != normalSize)
	                {
	                    pair.Value.transform.localScale = Vector3.MoveTowards(pair.Value.transform.localScale, normalSize,
	                        hoverGrowSpeed*Time.deltaTime);
	                }
	                if (pair.Value.transform.localPosition != -Vector3.back*200)
	                {
	                    pair.Value.transform.localPosition =
	                        Vector3.MoveTowards(pair.Value.transform.localPosition, -Vector3.back*200, hoverSnapSpeed*Time.deltaTime);
	                }
	            }
	            // Every model shares one Y angle, which grows by rotateSpeed degrees per second.
	            pair.Value.transform.rotation = Quaternion.Euler(0, rotation, 0);
	        }
	        rotation += rotateSpeed*Time.deltaTime;
	    }
	    // Stored even outside the state, so leaving and coming back triggers the reset again.
	    uiStateCache = UI.currentState;
	}

	void UpdateUnlockButton ()
	{
		if(critterAvailable[hoverIndex])
		{
			characterSelectButton.SetActive(true);
			characterUnlockButton.SetActive(false);
		}
		else
		{
			characterSelectButton.SetActive(false);
			characterUnlockButton.SetActive(true);
			// The % in the localized text is replaced with the price from GetHoverPrice.
			unlockButtonText.text = LanguageManager.Instance.GetTextValue("CharacterSelect.Gems").Replace("%", GetHoverPrice().ToString());
		}
	}

	void InitScrollPanel ()
	{
		characterRects = new Dictionary<RectTransform, GameObject>();

		hoverSize = new Vector3(characterHoverSize, characterHoverSize, characterHoverSize);
		normalSize = new Vector3(characterSize, characterSize, characterSize);

		characterPanels = new RectTransform[characterPrefabs.Length];
		critterAvailable = new bool[characterPrefabs.Length];
		critterRarity = new CritterAttributes.Rarity[characterPrefabs.Length];

		// The parent's width minus one slot is added so both the first and last panels can reach
		// the centre; with parent 600, slot 200 and five characters the strip is 1400 wide.
		float scrollPanelWidth = spaceWidth * characterPrefabs.Length;
		RectTransform scrollParentRect = scrollPanel.parent.GetComponentInParent<RectTransform>();
		scrollPanel.sizeDelta = new Vector2(scrollPanelWidth + scrollParentRect.rect.width - spaceWidth, scrollPanel.sizeDelta.y);

		for (int i = 0; i < characterPrefabs.Length; i++)
		{
			GameObject panel = new GameObject();
			panel.name = "Panel " + i;
			RectTransform rectTrans = panel.AddComponent<RectTransform>();
			RawImage img = panel.AddComponent<RawImage>();

			img.color = Color.clear;

			rectTrans.SetParent(scrollPanel);
			rectTrans.localScale = Vector3.one;
			rectTrans.anchoredPosition3D = -Vector3.forward;
			rectTrans.sizeDelta = new Vector2(spaceWidth, scrollPanel.sizeDelta.y);
			// Panel i starts at parent/2 - slot/2 + i*slot, so its centre lies i slots right of
			// the parent centre; with 600 and 200, panel 0 covers 200 to 400.
			rectTrans.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, scrollParentRect.rect.width/2.0f - spaceWidth/2.0f + i*spaceWidth, spaceWidth);

			GameObject character = GameObject.Instantiate(characterPrefabs[i]);
			character.transform.SetParent(rectTrans);
			character.transform.localPosition = -Vector3.back*200;
			character.transform.localScale = new Vector3(characterSize, characterSize, characterSize);

			CritterAttributes attributes = character.GetComponent<CritterAttributes>();
			// Without CritterAttributes the rarity stays the enum's default value and the model is
			// not tinted.
			if(attributes != null)
			{
				critterRarity[i] = attributes.rarity;
			}

			characterRects.Add(rectTrans, character);

			characterPanels [i] = rectTrans;
			critterAvailable[i] = CCPlayerPrefs.CritterIsAvailable(i);
			if(!critterAvailable[i] && attributes != null)
			{
				attributes.Tint(lockedColour);
			}
		}
	}


	public void Raycast()
	{

		PointerEventData pointerData = new PointerEventData(EventSystem.current);
		pointerData.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		List<RaycastResult> raycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerData, raycastResults);

		// Projects the screen centre onto the plane of the currently hovered panel and offsets it
		// 12 units along Vector3.back, before the hover may change below.
		RectTransformUtility.ScreenPointToWorldPointInRectangle(characterPanels[hoverIndex], new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), Camera.main, out hoverPanelSelectedPos);
		hoverPanelSelectedPos += Vector3.back*12;

		// Only the topmost hit counts; if it is not one of the panels, hover stays as it was.
		if (raycastResults.Count > 0)
		{
			RectTransform t = raycastResults[0].gameObject.GetComponent<RectTransform>();
			int tIndex = Array.IndexOf(characterPanels, t);
			if(tIndex != -1)
			{
				if(tIndex != hoverIndex)
				{
					hoverIndex = tIndex;
					nameText.text = LanguageManager.Instance.GetTextValue("Character: " + characterPrefabs[hoverIndex].name);
					UpdateUnlockButton();
				}
			}
		}
	}

	public void SetScroll(int index)
	{
		if (index < characterPrefabs.Length && index >= 0)
		{
			// The normalized position is index / (count - 1); with five characters, index 2 gives
			// 0.5, centring panel 2.
			scrollRect.horizontalNormalizedPosition = (1.0f / (characterPrefabs.Length - 1))*index;
			Raycast();
		}
	}

	public void ScrollToSelected ()
	{
		SetScroll(selectedIndex);
	}

	public void InstantScaleSelected()
	{
		foreach (KeyValuePair<RectTransform, GameObject> pair in characterRects)
		{
			if(pair.Key == characterPanels[hoverIndex])
			{
				if (pair.Value.transform.localScale != hoverSize)
				{
					pair.Value.transform.localScale = hoverSize;
				}
			}
			else if (pair.Value.transform.localScale != normalSize)
			{
				pair.Value.transform.localScale = normalSize;
			}
		}
	}


	public GameObject GetSelectedCharacter()
	{
		return characterPrefabs[selectedIndex];
	}

	public delegate void CharacterSelectEvent (GameObject character);
	public static event CharacterSelectEvent e_CharacterSelected;

	public void SelectCharacter(int index)
	{

		// Saves the index before raising the event, so listeners that read CCPlayerPrefs already
		// see the new choice.
		if (index < characterPrefabs.Length)
		{
			selectedIndex = index;
			CCPlayerPrefs.SetSelectedCharacterIndex(selectedIndex);

			if(e_CharacterSelected!=null)
			{
				e_CharacterSelected(characterPrefabs[selectedIndex]);
			}
		}
	}

	public void SelectHovering()
	{
		if (hoverIndex < characterPrefabs.Length)
		{
			SelectCharacter(hoverIndex);
		}
	}

	public void SelectFromPlayerPrefs()
	{
		SelectCharacter(CCPlayerPrefs.GetSelectedCharacterIndex());
	}

	public delegate void CharacterUnlockEvent ();
	public static event CharacterUnlockEvent e_CharacterUnlocked;

	public void UnlockCharacter(int index)
	{
		// Marks the critter unlocked in both the saved flag and the local array, then selects it,
		// so e_CharacterSelected fires before e_CharacterUnlocked.
		if (index < characterPrefabs.Length && index >= 0)
		{
			CCPlayerPrefs.UnlockCritter(index);
			critterAvailable[index] = true;
			SelectCharacter(index);

			if(e_CharacterUnlocked!=null)
			{
				e_CharacterUnlocked();
			}
		}
	}

	public void UnlockRandomCharacter()
	{
		// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
		// count - 2, and an already unlocked character can be picked.
		UnlockCharacter(UnityEngine.Random.Range(0, characterPrefabs.Length - 1));
	}

	public void UnlockHovering()
	{
		UnlockCharacter(hoverIndex);
	}

	public int GetHoverPrice()
	{
		// The price depends on the hovered character's rarity; any rarity outside the four cases
		// costs 0.
		CritterAttributes.Rarity r = critterRarity[hoverIndex];
		switch(r)
		{
		case CritterAttributes.Rarity.common:
			return commonCharacterCost;
			
		case CritterAttributes.Rarity.uncommon:
			return uncommonCharacterCost;
			
		case CritterAttributes.Rarity.rare:
			return rareCharacterCost;
			
		case CritterAttributes.Rarity.legendary:
			return legendaryCharacterCost;
		}
		return 0;
	}
}
