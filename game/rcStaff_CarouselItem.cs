/*
 * Holds the labels of one staff carousel page and fills them, either from supplied strings or all
 * blank. Each frame it keeps its panel's draw depth in step with its z position.
 */
using UnityEngine;

public class rcStaff_CarouselItem : rcRTMCarouselItem2
{
	public UIPanel panel;
	public UILabel	bottomCentre;
	public UILabel  bottomLeft;
	public UILabel	bottomRight;
	public UILabel  titleLeft;
	public UILabel  titleRight;
	public UILabel  titleCentre;
	public UILabel  descCentre;
	
	public	rcStaff_CarouselItem()
	{
	}
	
	/// <summary>
	/// Optional labels default to empty, so any label not passed is cleared rather than keeping its
	/// old text.
	/// </summary>
	public void Initialise( string title, string description,string bottomCentreText = "", string bottomLeftText = "", string bottomRightText = "", string titleLeftText = "", string titleRightText = "" )
	{
		bottomCentre.text 	= bottomCentreText;
		bottomLeft.text		= bottomLeftText;
		bottomRight.text	= bottomRightText;
		titleLeft.text 		= titleLeftText;
		titleRight.text 	= titleRightText;
		titleCentre.text	= title;
		descCentre.text		= description;
	}
	
	public void InitBlank()
	{
		bottomCentre.text 	= string.Empty;
		bottomLeft.text		= string.Empty;
		bottomRight.text	= string.Empty;
		titleLeft.text 		= string.Empty;
		titleRight.text 	= string.Empty;
		titleCentre.text	= string.Empty;
		descCentre.text		= string.Empty;
	}
	
	/// <summary>
	/// A z of 2.5 gives 7.5, which truncates to 7, so the depth is -7. A smaller z gives a higher
	/// depth.
	/// </summary>
	public void Update()
	{
		//Scales the z position by 3, truncates it to a whole number and negates it to get the panel depth
		panel.depth = -(int)(this.transform.position.z * 3f);
	}
	
	public void ButtonPressed()
	{
	}
}
