using System;

namespace AdColony
{

	/**
	 * Indicates the education level of the user. This is passed to the server to be used for ad targeting.
	 * Possible values are as follows:
	 * Unknown
	 * GradeSchool : primary school, i.e. up to 3rd/4th standard
	 * SomeHighSchool : partial or incomplete high-school
	 * HighSchool : culmination of high-school
	 * SomeCollege : partial or incomplete college
	 * AssociateDegree : associate degree (from college, only for the US)
	 * BachelorDegree : bachelor degree (from college)
	 * GraduateDegree : graduate degree (from college, maybe master / PhD / others)
	 */
	public enum AdMetadataEducationLevelType { Unknown, GradeSchool, SomeHighSchool, HighSchool, SomeCollege, AssociateDegree, BachelorDegree, GraduateDegree } ;

	/**
	 * Indicates the gender of the user. This is passed to the server to be used for ad targeting. **Warning:** selecting "Unknown" here might result in fewer ad fills, or fills of the wrong type.
	 * Possible Values:
	 * Unknown
	 * Female
	 * Male
	 */
	public enum AdMetadataGenderType { Unknown, Male, Female } ;

	/**
	 * Indicates the marital status of the user. This is passed to the server to be used for ad targeting.
	 * Possible Values:
	 * Unknown
	 * Single : single / unmarried
	 * Married
	 */
	public enum AdMetadataMaritalStatusType { Unknown, Single, Married } ;

	/**
	 * Value to control what types of video ads are displayed
	 * AdColonyOrientationPortrait : portrait only
	 * AdColonyOrientationLandscape : landscape only
	 * AdColonyOrientationAll : both portrait and landscape
	 *
	 */
	public enum AdOrientationType {AdColonyOrientationPortrait, AdColonyOrientationLandscape, AdColonyOrientationAll} ;

	/**
	 * Types of zones.<br>
	 * AdColonyZoneTypeInterstitial : An interstitial zone type, the one which shows full-screen ad units (video).
	 * AdColonyZoneTypeBanner : A banner ad was displayed
	 * AdColonyZoneTypeNative : A native ad view (an ad that you have skinned with your own buttons)
	 */
	public enum AdZoneType { AdColonyZoneTypeInterstitial, AdColonyZoneTypeBanner, AdColonyZoneTypeNative };
	/**
	 * Engagement types.
	 * AdColonyIAPEngagementEndCard : Engagement due to a click in an interactive end card
	 * AdColonyIAPEngagementOverlay : Engagement due to a click in the room overlay view (the nag overlay)
	 */
	public enum AdsIAPEngagementType { AdColonyIAPEngagementEndCard, AdColonyIAPEngagementOverlay} ;
}
