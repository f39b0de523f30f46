/*
 * Floating on-screen numbers for the game GUI. TextAnimation owns a UILabel and places it by
 * mapping a world point through the main camera into GUI camera space. It tweens the label up and
 * in, fades it over the last 0.4 seconds, and destroys its object when destroyTimer ends.
 * AccumulatedNumber sits on the same object and adds values to one running total, renewing the
 * timer so the text stays while values keep arriving. FloatingSprite only sets up a transparent
 * UISprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AccumulatedNumber : MonoBehaviour
{
	float number;
	public string format = "-{0:0.}";
	TextAnimation textAnimation;
	
	void Awake()
	{
		textAnimation = GetComponent<TextAnimation>();
		// The inspector value is a localization key. After Awake, format holds the localized
		// format string.
		format = Localization.Get(format);
	}
	
	public bool IsExpired()
	{
		return textAnimation.destroyTimer.IsEnded();
	}
	
	public void Add(float add)
	{
		number += add;
		// The check keeps Log away from zero or negative totals. Size grows by 5 per doubling: a
		// total of 5 gives 20, 10 gives 25, and 40 gives 35. Totals below 5 shrink the font.
		if(number > Mathf.Epsilon)
		{
			textAnimation.SetFontSize(20f + 5f * Mathf.Log(number / 5f, 2f));			
		}
				
	    // A new Timer of 1 renews the text's lifetime on each Add, so Update does not close it
	    // while values keep arriving.
	    textAnimation.destroyTimer = new Timer(1);
		textAnimation.SetText(string.Format(format, number), true);
	}
	
	public void UpdatePosition(Vector3 position) {
		textAnimation.UpdateInitialPosition(position);
	}
}

public class FloatingSprite : MonoBehaviour
{
	UISprite sprite;
	
	void Awake()
	{
		sprite = GetComponent<UISprite>();
		sprite.alpha = 0;
		StartAnimation();
	}
	
	public void SetSprite(string newSpriteName)
	{
		sprite.spriteName = newSpriteName;
		sprite.MakePixelPerfect();
	}
	void OnEnable(){
		
	}
	
	void StartAnimation() {
		
	}
}

public class TextAnimation : MonoBehaviour
{
	static int count = 0;
	
	public List<Color> colors;
	
	public UILabel textNgui;
	
	internal Vector3 initialPos;
	
	internal float animDuration = 1f;
	
	public UIWidget back;
	
	bool followTarget;
	
	
	internal Timer destroyTimer;
	
	ColorKind colorKind;
	
	public System.Action onFinished;
	
	// Use this for initialization
	void Start () {
		destroyTimer = new Timer(animDuration);
	}
	
	void ResetAlpha() {
		Color effectColor = new Color(0, 0, 0, 0.3f);
		Color clearEffectColor = new Color(0, 0, 0, 0f);
		
		float opaque = 1f;
		
		float transparent = 0.0f;
		
		textNgui.alpha = opaque;
		
		float time =  0.4f;
		TweenAlpha alphaTween = TweenAlpha.Begin(textNgui.gameObject, time, transparent);
		alphaTween.from = opaque;
		// The delay makes the 0.4 s fade end at animDuration. With the default 1 s, the fade
		// starts at 0.6 s.
		alphaTween.delay = animDuration - time;			
		
		if(back != null)
		{
			TweenAlpha backAlphaTween = TweenAlpha.Begin(back.gameObject, time, transparent);
			backAlphaTween.delay = animDuration - time;			
		}
		

		TweenLabelEffectColor colorTween = 
			TweenLabelEffectColor.Begin(textNgui.gameObject, time, clearEffectColor);
		colorTween.from = effectColor;
		colorTween.delay = animDuration - time;
		        
		// onFinished is cleared after its first call, so only the first of this tween end and
		// Close runs it.
		EventDelegate.Set(colorTween.onFinished, () => {
			if(onFinished != null) {
				onFinished();
				onFinished = null;
			}
		}, true);
		
		textNgui.alpha = opaque;
		textNgui.effectColor = effectColor;
	}
	
	// Update is called once per frame
	void Update () {
		if(destroyTimer.IsEnded()) {
			Close();
		}
	}
	
	internal void Close() {
		// Unity defers Destroy to the end of the frame, so the callback below still runs.
		Destroy (gameObject);
		if(onFinished != null) {
			onFinished();
			onFinished = null;
		}
	}
	
	public void SetText(string newText, bool resetAlpha = false)
	{
		if(resetAlpha) {
			ResetAlpha();
		}
		
		textNgui.text = newText;
	}
	
	public void SetFontSize(float f)
	{
		textNgui.fontSize = (int)f;
		TweenScale scaleTween = TweenScale.Begin(textNgui.gameObject, 1f, Vector3.one);
		scaleTween.from = Vector3.one * 1.3f;
		scaleTween.method = UITweener.Method.BounceIn;
	}
	
	public void SetPosition(Vector3 position)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(position);
		
		Vector3 world= GuiBase.GuiCamera.ScreenToWorldPoint(screen);
		transform.position = world;
		// Rebuilding localPosition from x and y sets z to zero, keeping the label on the GUI
		// plane.
		transform.localPosition =new Vector3(transform.localPosition.x, transform.localPosition.y);
	}
	
	public void StartAnimation(bool follow = true) {
		followTarget = follow;
		
		Vector3 offset = GetPositionOffset();
		TweenPosition tweenPosition = TweenPosition.Begin(textNgui.gameObject, animDuration, Vector3.up*70f + offset);
		tweenPosition.from = Vector3.zero + offset;
				
		TweenScale scaleTween = TweenScale.Begin(textNgui.gameObject, 0.4f, Vector3.one);
		scaleTween.method = UITweener.Method.BounceIn;
		scaleTween.from = Vector3.zero;
	}
	
	Vector3 GetPositionOffset() {
		count++;
		int maxX = 4;
		int scaleX = 8;
		int scaleY = 12;
		
		// The static counter spreads successive texts over four columns. Integer math makes
		// (3*8)/2 = 12, so count%4 of 0, 1, 2 and 3 gives x of -12, -4, 4 and 12. Each colour kind
		// index raises the text 12 more units.
		Vector3 vectorX = new Vector3((count % maxX)*scaleX - (maxX-1)*scaleX/2, 0, 0);
		Vector3 vectorY = new Vector3(0, ((int)colorKind) * scaleY, 0);
		
		return vectorX + vectorY;
	}
	
	public void SetColor(ColorKind newColor)
	{
		colorKind = newColor;
		// colors needs an entry at every ColorKind index passed in.
		textNgui.gradientBottom = colors[(int)colorKind];
	}
	
	public void UpdateInitialPosition(Vector3 position) {
		SetPosition(position);
	}
}
