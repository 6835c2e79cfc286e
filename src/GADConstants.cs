// Specifies the gender of the user for targeting purposes.
public enum AdGender
{
	UNKNOWN,
	MALE,
	FEMALE}
;

// Specifies the horizontal position of an Ad.
public enum AdHorizontalPosition
{
	CENTER_HORIZONTAL,
	LEFT,
	RIGHT}
;

// Specifies the mockup style of a reward based video ad.
public enum AdMockupStyle
{
	DARK,
	LIGHT}
;

// Months of the year.
public enum AdMonth
{
	/// <summary>
	/// JANUARY is 0, so month numbers are one higher than these values.
	/// </summary>
	JANUARY,
	FEBRUARY,
	MARCH,
	APRIL,
	MAY,
	JUNE,
	JULY,
	AUGUST,
	SEPTEMBER,
	OCTOBER,
	NOVEMBER,
	DECEMBER}
;

// Specifies the orientation of a reward based video ad.
public enum AdOrientation
{
	HORIZONTAL,
	VERTICAL}
;

// Size of an Ad.
public enum AdSize
{
	BANNER,
	IAB_MRECT,
	IAB_BANNER,
	IAB_LEADERBOARD,
	SMART_BANNER}
;

// Specifies the vertical position of an Ad.
public enum AdVerticalPosition
{
	CENTER_VERTICAL,
	TOP,
	BOTTOM}
;
