/*
 * Drives one gauge readout made of a number label with an optional suffix, title and unit labels,
 * fill sprites, a rotating roll object, and a needle and bar graph found among the children.
 * Initialize must run first; Reset, UpdateData, AnimateData and OverrideStartFontSize return at
 * once until it sets the initialized flag. UpdateData writes a value straight to the label, bar
 * graph and fill sprites. AnimateData starts a coroutine that counts from zero up to the value
 * over half a second, also turning the roll object and needle, then fades in a direction arrow. A
 * value inside an optional band around zero shows "CENTER" instead of a number.
 */
using UnityEngine;
using System.Collections;

public class NumericData : MonoBehaviour {
	[SerializeField] UILabel titleText;
	[SerializeField] UILabel measurementText;
	[SerializeField] UILabel dataAmount;
	[SerializeField] UILabel degreeLabel;
	[SerializeField] UISprite filledSpriteR;
	[SerializeField] UISprite filledSpriteL;
	[SerializeField] UISprite arrowSprite;
	[SerializeField] GameObject rollObject; //USED TO ROLL IN 3D
	/// <summary>
	/// When only the right fill sprite is set, positive values turn it 180 degrees about Y, so one
	/// sprite can show both signs by magnitude.
	/// </summary>
	public bool fillAmountShouldFlip;

	Vector3 arrowStartingPosition;
	/// <summary>
	/// Captured in Initialize and restored whenever a number replaces the enlarged "CENTER" text.
	/// </summary>
	int fontStartSize;
	float animationTime = .5f;
	float countTimer;
	/// <summary>
	/// Suffix appended after each shown number; set from Initialize's special argument.
	/// </summary>
	string specialChar = "";

	UI_NeedleAnimator needle;
	UI_BarGraph barGraph;
	bool initialized = false;

    /// <summary>
    /// Ignored before Initialize, because Initialize reads fontStartSize from the label and would
    /// overwrite an earlier value.
    /// </summary>
    public void OverrideStartFontSize( int newSize )
    {
        if(!initialized)
            return;

        fontStartSize = newSize;
    }

    /// <summary>
    /// Returns the gauge to zero: "0" plus the suffix at the start size, empty fills, unrotated
    /// roll object, needle and bar graph reset and arrow hidden; NGUI is then told the hierarchy
    /// changed.
    /// </summary>
    public void Reset() {
        if (!initialized)
            return;

        //Clear Text
        if (dataAmount != null) {
            dataAmount.text = 0.ToString() + specialChar;
            dataAmount.fontSize = fontStartSize;
        }
        //Turn on Degree label
        if (degreeLabel != null) {
            degreeLabel.gameObject.SetActive(true);
        }

        //Clear diglog
        if (filledSpriteR != null) {
            filledSpriteR.fillAmount = 0;
        }

        //Clear diglog
        if (filledSpriteL != null) {
            filledSpriteL.fillAmount = 0;
        }

        if (rollObject != null) {
            rollObject.transform.localEulerAngles = Vector3.zero;
        }

        if (needle != null) {
            needle.Reset();
        }
        if (barGraph != null) {
            barGraph.Reset();
        }
        if (arrowSprite != null) {
            arrowSprite.alpha = 0;
        }

        NGUITools.MarkParentAsChanged(this.gameObject);
    }
	/// <summary>
	/// Sets the labels, suffix and starting number, clears the fills and roll, then finds the child
	/// needle and bar graph and gives them startingAmount as minimum and maxAmount as maximum; with
	/// canCenter the label shows "CENTER" and the degree label is hidden.
	/// </summary>
	public void Initialize(int startingAmount, int maxAmount = 1, string title="", string measurement="",  bool canCenter=false, string special="") {
		specialChar = special;
		if(titleText != null){
			titleText.text = title;
		}
		if(measurementText != null){
			measurementText.text = measurement;
		}
		if (dataAmount != null) {
			// Read before the CENTER branch enlarges the text, so the restore size is the label's
			// size at the moment of this call.
			fontStartSize = dataAmount.fontSize;
			if(canCenter){
				dataAmount.fontSize = 50;
				dataAmount.text = "CENTER";
				if(degreeLabel != null){
					degreeLabel.gameObject.SetActive(false);
				}
			}else{
				if(degreeLabel != null){
					degreeLabel.gameObject.SetActive(true);
				}
                dataAmount.text = Mathf.RoundToInt(startingAmount).ToString() + special;
			}
		}
		//Clear diglog
		if (filledSpriteR != null)
			filledSpriteR.fillAmount = 0;
		//Clear diglog
		if (filledSpriteL != null)
			filledSpriteL.fillAmount = 0;
		
		if (rollObject != null) {
			rollObject.transform.localEulerAngles = Vector3.zero;
		}
		
		// The needle and bar graph are looked up and set up only while their reference is null, so
		// a later Initialize keeps their first ranges.
		if(needle == null){
			needle = gameObject.GetComponentInChildren<UI_NeedleAnimator>();
			if(needle != null){
				needle.SetUpDialValues(startingAmount, maxAmount);
			}
		}
		
		if(barGraph == null){
			barGraph = gameObject.GetComponentInChildren<UI_BarGraph>();
			if(barGraph != null){
				barGraph.SetUp(startingAmount, maxAmount, startingAmount);
			}
		}

		if(arrowSprite != null){
			arrowSprite.alpha = 0;
			arrowStartingPosition = arrowSprite.transform.position - dataAmount.transform.position;
		}

		initialized = true;
	}

	public void UpdateData(float currentDataAmount, int maxAmount) {
		UpdateData(currentDataAmount:currentDataAmount, maxAmount:maxAmount, centeredValue:0f, canCenter:false);	
	}

	
	/// <summary>
	/// Shows the value at once with no coroutine; the needle, roll object and arrow are not touched
	/// here.
	/// </summary>
	public void UpdateData(float currentDataAmount, int maxAmount, float centeredValue, bool canCenter) {
		if(!initialized)
			return;
                
                if (dataAmount != null) {
                
				if(canCenter){
					// The centre band is open at both ends: with centeredValue 2, the value 1.5
					// shows CENTER but 2 and -2 show numbers; with 0 the band is empty.
					if(currentDataAmount > -Mathf.Abs(centeredValue) && currentDataAmount < Mathf.Abs(centeredValue)){
						dataAmount.fontSize = 50;
						dataAmount.text = "CENTER";
						if(degreeLabel != null){
							degreeLabel.gameObject.SetActive(false);
						}
					}else{
						if(degreeLabel != null){
							degreeLabel.gameObject.SetActive(true);
						}
						dataAmount.fontSize = fontStartSize;
                        // The sign is kept here, so -30 shows "-30"; Mathf.RoundToInt sends a .5
                        // to the even neighbour, so 12.5 shows "12".
                        int displayValue = Mathf.RoundToInt(currentDataAmount);
						dataAmount.text = displayValue.ToString("0") + specialChar;
					}
				}else{
                    int displayValue = Mathf.RoundToInt(currentDataAmount);
					dataAmount.text = displayValue.ToString("0") + specialChar;
				}
		}

			if(barGraph != null){
				// Rebuilds the bar when the maximum changes, keeping its minimum and last value,
				// before drawing the new value.
				if(barGraph.maxBarValue != maxAmount){
					barGraph.SetUp(barGraph.minBarValue, maxAmount,barGraph.currentBarValue);
				}
			barGraph.UpdateData( currentDataAmount ); 
			}
			// Skipped when maxAmount is 0 so nothing divides by it. With both sprites each side
			// covers half the range: max 90 with value 45 gives right 0.25, and -45 gives left
			// 0.25.
			if(filledSpriteR != null && maxAmount != 0){
				if(filledSpriteL != null){
					if(currentDataAmount > 0){
					filledSpriteR.fillAmount = currentDataAmount/maxAmount/2;
					filledSpriteL.fillAmount = 0;
					}else{
					filledSpriteL.fillAmount = currentDataAmount * -1/maxAmount/2;
					filledSpriteR.fillAmount = 0;
					}
				}else if(fillAmountShouldFlip){
					if(currentDataAmount > 0){
					filledSpriteR.transform.localEulerAngles = new Vector3(filledSpriteR.transform.localEulerAngles.x,180,filledSpriteR.transform.localEulerAngles.z);
					filledSpriteR.fillAmount = currentDataAmount/maxAmount;
					}else{
					filledSpriteR.transform.localEulerAngles = new Vector3(filledSpriteR.transform.localEulerAngles.x,0,filledSpriteR.transform.localEulerAngles.z);
					filledSpriteR.fillAmount = Mathf.Abs(currentDataAmount)/maxAmount;
					}
				}else{
					// A plain single sprite takes value/max as given, sign included.
					filledSpriteR.fillAmount = currentDataAmount/maxAmount;
				}
			}
	}
	
	public void AnimateData(float currentDataAmount, int maxAmount) {
		AnimateData(currentDataAmount:currentDataAmount, maxAmount:maxAmount, centeredValue:0f, canCenter:false);	
	}
	public void AnimateData(float currentDataAmount, int maxAmount, float centeredValue, bool canCenter) {
			if(!initialized)
			return;
		
		// Coroutines cannot start on an inactive object, so an animation request there is dropped.
		// A new request replaces an animation still running.
		if(transform.gameObject.activeInHierarchy){
			// This also cancels a pending arrow fade from the last run, because that fade lives in
			// the same coroutine.
			StopAllCoroutines();
			StartCoroutine(AnimateGauge( currentDataAmount, maxAmount, centeredValue, canCenter));
		}
			
	}
	
	/// <summary>
	/// Runs per frame. A nonzero target ramps displayScore linearly from 0 across animationTime
	/// while it updates the label, roll, fills and needle, then snaps the label to the exact target
	/// and, if there is an arrow, waits half a second and fades it in.
	/// </summary>
	IEnumerator AnimateGauge (float currentDataAmount, int maxAmount, float centeredValue, bool canCenter){
		if (dataAmount != null) {
			
			// Zero clears the gauge and jumps straight to "CENTER" or "0" without animating.
			if(currentDataAmount == 0){
				// Reset restores the start font and hides the arrow; the text it writes is
				// replaced just below, and the "0" written here carries no suffix.
				Reset();
				if(canCenter){
					dataAmount.fontSize = 50;
					dataAmount.text = "CENTER";
					dataAmount.transform.localPosition = new Vector3(0, dataAmount.transform.localPosition.y, dataAmount.transform.localPosition.z);
					if(degreeLabel != null){
						degreeLabel.gameObject.SetActive(false);
					}
				}else{
					dataAmount.text = "0";
				}
				
			}else{
				// The timer state lives in fields, so each run resets it before looping.
				animationTime = 0.5f;
				countTimer = 0f;
				float displayScore = 0;
				
				if(canCenter){
					if(currentDataAmount > -Mathf.Abs(centeredValue) && currentDataAmount < Mathf.Abs(centeredValue)){//Centered
						dataAmount.fontSize = 50;
					}else{
						dataAmount.fontSize = fontStartSize;
					}
				}else if(dataAmount.fontSize != fontStartSize){
					dataAmount.fontSize = fontStartSize;
				}
				
				
				while (animationTime > countTimer)
				{
					
					// Linear ramp: a target of 40 at countTimer 0.25 out of 0.5 gives 20; the
					// check below caps any overshoot at the target.
					displayScore = currentDataAmount  * (countTimer / (animationTime));
					if(Mathf.Abs(displayScore) >= Mathf.Abs(currentDataAmount)){
						displayScore = currentDataAmount;
					}
					
					// Waits about one frame, while countTimer advances at the loop end by
					// smoothDeltaTime rather than by the time actually waited.
					yield return new WaitForSeconds(Time.deltaTime);
					if(canCenter){
						if(currentDataAmount > -Mathf.Abs(centeredValue) && currentDataAmount < Mathf.Abs(centeredValue)){
							dataAmount.text = "CENTER";
							if(degreeLabel != null){
								degreeLabel.gameObject.SetActive(false);
							}
						}else{
							if(degreeLabel != null){
								degreeLabel.gameObject.SetActive(true);
							}
							// Magnitude only, so -30 is shown as "30"; the sign shows through the
							// fill side, the roll direction and the arrow.
							float realValue = Mathf.Abs(displayScore);
                            int displayValue = Mathf.RoundToInt(realValue);
							dataAmount.text = displayValue.ToString() + specialChar;
						}
					}else{
						float realValue = Mathf.Abs(displayScore);
                        int displayValue = Mathf.RoundToInt(realValue);
						dataAmount.text = displayValue.ToString() + specialChar;
					}
					if (rollObject != null) {
						// The roll turns by the value in degrees, with the angle opposite in sign
						// to the value.
						rollObject.transform.localEulerAngles = new Vector3(0, 0, -displayScore);
					}
					if(filledSpriteR != null && maxAmount != 0){
						if(filledSpriteL != null){
							if(currentDataAmount > 0){
								// Unlike UpdateData, each side here fills by the full |value|/max
								// rather than half of it: 45 of 90 gives 0.5.
								filledSpriteR.fillAmount = Mathf.Abs(displayScore)/maxAmount;
								filledSpriteL.fillAmount = 0;
							}else if(currentDataAmount < 0){//Because the zero calculation on negative gives a -0 value.
								filledSpriteL.fillAmount = Mathf.Abs(displayScore)/maxAmount;
								filledSpriteR.fillAmount = 0;
							}else{
								filledSpriteL.fillAmount = .05f;
								filledSpriteR.fillAmount = .05f;
							}
						}else if(fillAmountShouldFlip){
							if(currentDataAmount > 0){
							filledSpriteR.transform.localEulerAngles = new Vector3(filledSpriteR.transform.localEulerAngles.x,180,filledSpriteR.transform.localEulerAngles.z);
							filledSpriteR.fillAmount = Mathf.Abs(displayScore)/maxAmount;
							}else{
							filledSpriteR.transform.localEulerAngles = new Vector3(filledSpriteR.transform.localEulerAngles.x,0,filledSpriteR.transform.localEulerAngles.z);
							filledSpriteR.fillAmount = Mathf.Abs(displayScore)/maxAmount;
							}
						}else{
							filledSpriteR.fillAmount = Mathf.Abs(displayScore)/maxAmount;
						}
					}
					if (needle != null) {
						// Re-ranges the needle when its end differs from maxAmount, keeping its
						// start value.
						if(needle.endValue != maxAmount){
							needle.SetUpDialValues(needle.startValue, maxAmount);
						}
						needle.UpdateNeedle( displayScore );
					} 
					
					countTimer = countTimer+Time.smoothDeltaTime;
				}
				// The loop stops once countTimer passes animationTime, often before displayScore
				// reaches the target. The label is therefore set here from the exact target, while
				// fills, roll and needle keep the last stepped value.
				if(canCenter){
						if(currentDataAmount > -Mathf.Abs(centeredValue) && currentDataAmount < Mathf.Abs(centeredValue)){
							dataAmount.text = "CENTER";
							if(degreeLabel != null){
								degreeLabel.gameObject.SetActive(false);
							}
						}else{
							if(degreeLabel != null){
								degreeLabel.gameObject.SetActive(true);
							}
							float realValue = Mathf.Abs(currentDataAmount);
                            int displayValue = Mathf.RoundToInt(realValue);
							dataAmount.text = displayValue.ToString() + specialChar;
						}
				}else{
					float realValue = Mathf.Abs(currentDataAmount);
                    int displayValue = Mathf.RoundToInt(realValue);
					dataAmount.text = displayValue.ToString() + specialChar;
				}
				
				if(arrowSprite != null){
						// Direction comes from displayScore's sign: a positive value turns the
						// arrow 180 degrees at x -17, and zero or a negative value keeps it at 0
						// degrees at x 17.
						if(displayScore > 0){
							arrowSprite.transform.localEulerAngles = new Vector3(0,0,180);
							arrowSprite.transform.localPosition = new Vector3(-17, arrowSprite.transform.localPosition.y, arrowSprite.transform.localPosition.z);
						}else{
							arrowSprite.transform.localEulerAngles = new Vector3(0,0,0);
							arrowSprite.transform.localPosition = new Vector3(17, arrowSprite.transform.localPosition.y, arrowSprite.transform.localPosition.z);
						}
					yield return new WaitForSeconds(.5f);
					// Alpha rises by smoothDeltaTime each frame, so the fade takes about one
					// second.
					while(arrowSprite.alpha < 1){
						arrowSprite.alpha = arrowSprite.alpha + Time.smoothDeltaTime;
					yield return 0;
					}
				}
			}
		}
	}
	/// <summary>
	/// Title access works before Initialize, unlike the update methods.
	/// </summary>
	public string GetTitle() {
		return titleText.text;
	}
	public void SetTitle(string title) {
		titleText.text = title;
	}
}
