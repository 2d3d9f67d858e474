/*
 * Validates the typed address after lowercasing it, colouring the feedback label and showing the
 * OK button only when it passes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public class CheckEmailAdres : MonoBehaviour {
	[SerializeField] private Text emailText;
	[SerializeField] private Text feedbackText;

	[SerializeField] private GameObject OkButton;

	private bool invalid = false;

	public void handleEmailChanged(string email) {
		if(IsValidEmail(email.ToLower())) {		
			feedbackText.text = "Valid Email Address";
			feedbackText.color = Color.green;
			OkButton.SetActive(true);
		} else {
			feedbackText.text = "Email Address not valid";
			feedbackText.color = Color.red;
			OkButton.SetActive(false);
		}
	}

	public bool IsValidEmail(string email) { 
		// Both patterns must match: the address shape with a 2–4 letter ending, and lengths of
		// 1–64 before @, 4–64 after it and 6–100 in total.
		return Regex.IsMatch(email, @"\A[a-z0-9]+([-._][a-z0-9]+)*@([a-z0-9]+(-[a-z0-9]+)*\.)+[a-z]{2,4}\z")
			&& Regex.IsMatch(email, @"^(?=.{1,64}@.{4,64}$)(?=.{6,100}$).*"); 
	} 
}
