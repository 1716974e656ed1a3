using UnityEngine;

/// <summary>
/// Helpers for the staff portraits drawn in UITextures: the rounded-bottom material that crops a
/// portrait into its frame, and the resizing of a widget to the portrait's aspect ratio.
/// </summary>
public class rcRTMStaffTexture_Utility
{
	private const string c_RoundedBottomShader = "rc/UI/RoundedBottom";

	private static rcRTMStaffTexture_Utility s_instance;

	public static rcRTMStaffTexture_Utility Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new rcRTMStaffTexture_Utility();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Gives the widget a new rounded-bottom material. zBlurWidth is the soft edge, zEllipseHeight
	/// and zEllipseOrgY shape the rounded bottom, zTextureU/zTextureV shift the picture inside the
	/// frame, zTextureScale zooms it and zYOffset moves the frame's bottom.
	/// </summary>
	public void SetTextureRoundedBottomMaterial(UITexture zTexture, float zBlurWidth = 0.06f, float zEllipseHeight = 0.2f, float zEllipseOrgY = 0.0f,
		float zTextureU = 0.0f, float zTextureV = 0.0f, float zTextureScale = 1.0f, float zYOffset = 0.0f)
	{
		Shader shader = Shader.Find(c_RoundedBottomShader);
		if (shader == null)
		{
			return;
		}
		Material material = new Material(shader);
		setRoundedBottomProperties(material, zBlurWidth, zEllipseHeight, zEllipseOrgY, zTextureU, zTextureV, zTextureScale, zYOffset);
		zTexture.material = material;
	}

	/// <summary>
	/// As SetTextureRoundedBottomMaterial, but a widget that already has a material keeps it and only
	/// its values change.
	/// </summary>
	public void SetTextureRoundedBottomMaterialNoReplace(UITexture zTexture, float zBlurWidth, float zEllipseHeight, float zEllipseOrgY,
		float zTextureU, float zTextureV, float zTextureScale)
	{
		Material material = zTexture.material;
		if (material == null)
		{
			SetTextureRoundedBottomMaterial(zTexture, zBlurWidth, zEllipseHeight, zEllipseOrgY, zTextureU, zTextureV, zTextureScale, 0.0f);
			return;
		}
		setRoundedBottomProperties(material, zBlurWidth, zEllipseHeight, zEllipseOrgY, zTextureU, zTextureV, zTextureScale, 0.0f);
	}

	/// <summary>
	/// Sets the widget's height (0 keeps the current one) and makes its width follow the picture's
	/// aspect ratio. With zEven the sizes are rounded up to even numbers, so a centred widget lands
	/// on whole pixels.
	/// </summary>
	public void SetUITextureForHeight(UITexture zTexture, int zHeight, bool zEven = true)
	{
		int height = (zHeight > 0) ? zHeight : zTexture.height;
		Texture texture = zTexture.mainTexture;
		int width = zTexture.width;
		if (texture != null && texture.height > 0)
		{
			width = Mathf.RoundToInt(height * ((float)texture.width / (float)texture.height));
		}
		setDimensions(zTexture, width, height, zEven);
	}

	/// <summary>
	/// Sets the widget's width (0 keeps the current one) and makes its height follow the picture's
	/// aspect ratio.
	/// </summary>
	public void SetUITextureForWidth(UITexture zTexture, int zWidth)
	{
		int width = (zWidth > 0) ? zWidth : zTexture.width;
		Texture texture = zTexture.mainTexture;
		int height = zTexture.height;
		if (texture != null && texture.width > 0)
		{
			height = Mathf.RoundToInt(width * ((float)texture.height / (float)texture.width));
		}
		setDimensions(zTexture, width, height, true);
	}

	private static void setDimensions(UITexture zTexture, int zWidth, int zHeight, bool zEven)
	{
		if (zEven)
		{
			zWidth += zWidth & 1;
			zHeight += zHeight & 1;
		}
		zTexture.width = zWidth;
		zTexture.height = zHeight;
		zTexture.MarkAsChanged();
	}

	private static void setRoundedBottomProperties(Material zMaterial, float zBlurWidth, float zEllipseHeight, float zEllipseOrgY,
		float zTextureU, float zTextureV, float zTextureScale, float zYOffset)
	{
		zMaterial.SetFloat("_BlurWidth", zBlurWidth);
		zMaterial.SetFloat("_EllipseHeight", zEllipseHeight);
		zMaterial.SetFloat("_EllipseOrgY", zEllipseOrgY);
		zMaterial.SetVector("_TextureOffsetScale", new Vector4(zTextureU, zTextureV, zTextureScale, zTextureScale));
		zMaterial.SetFloat("_YOffset", zYOffset);
	}
}
