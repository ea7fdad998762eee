/*
 * Switches an Image between an active and a passive sprite or, when no passive sprite is set,
 * between a full and a half-alpha white tint.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;

public class SpriteToggle : GUIItem{
	[SerializeField]
	private Sprite activeSprite;
	[SerializeField]
	private Sprite passiveSprite;
	[SerializeField]
	private Image image;

	/// <summary>
	/// The starting true is not applied to the image until Active is first set.
	/// </summary>
	private bool _isCheced = true;
	public bool Active{
		get{ return _isCheced; }
		set{
			_isCheced = value;
			if(passiveSprite==null){
				image.color=value?Color.white:new Color(1,1,1,0.5f);
			}else{
				image.sprite=value?activeSprite:passiveSprite;
			}
		}
	}
}
