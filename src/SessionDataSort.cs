/*
 * Groups shot data under a club label, with a swatch colour in one of its two forms. One
 * constructor seeds the flight list with a single shot; the other sets the colour.
 * GenerateTestData replaces the flight list with randomly filled shots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SessionDataSort {

	public string clubLabel;
	public Color32 swatchColor;
	public List<TFlightData> dataListTFlightData = new List<TFlightData>();
	public List<SessionRow> dataListSessionRow = new List<SessionRow>();

	
	/***********************************************************
	CONSTRUCTOR
	***********************************************************/
	public SessionDataSort(string clubLabel, TFlightData data){
		// String.Copy throws ArgumentNullException when clubLabel is null, so both constructors
		// need a non-null label.
		this.clubLabel = String.Copy(clubLabel);
		dataListTFlightData.Add (data);
	}

	public SessionDataSort(string clubLabel, Color32 shotColor){
		this.clubLabel = String.Copy(clubLabel);
		this.swatchColor = shotColor;
	}

	public void GenerateTestData(){
		// A new list is assigned rather than added to, so any shot passed to the constructor is
		// dropped.
		dataListTFlightData = new List<TFlightData>();
		
		// With numOfData at 1, the loop runs once and makes a single shot whose esnShotId is 1.
		int numOfData = 1;
		int overallShotId = 1;

		for(int i = 0; i < numOfData; i++){
			TFlightData myData = new TFlightData();
			myData.esnShotId = overallShotId;
			myData.isLefty = true;
			myData.totalSpeedMPH = UnityEngine.Random.Range(10f, 100f);
			myData.clubSpeed = UnityEngine.Random.Range(10f, 100f);
			myData.launchAngle = UnityEngine.Random.Range(0f, 180f);
			myData.side = UnityEngine.Random.Range(10f, 100f);
			myData.backSpin = UnityEngine.Random.Range(10f, 100f);
			myData.offline = UnityEngine.Random.Range(10f, 100f);
			myData.carry = UnityEngine.Random.Range(10f, 100f);
			myData.roll = UnityEngine.Random.Range(10f, 100f);
			dataListTFlightData.Add (myData);
			
			overallShotId++;
		}
	}
}
