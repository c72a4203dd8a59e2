/*
 * Keeps a sprite material's three hue ranges and its saturation and value targets in step with
 * inspector fields, and packs them into one int. Start reads the material's floats into the public
 * fields and their byte copies. Each Update compares every field with its copy, writes the changed
 * ones back to the material, and repacks OutPut. Setting IsNeedConvert unpacks InPutValue into the
 * fields, and that same Update applies them. Hues stay in 1–12 and saturation and value are kept
 * in tenths, so each fits a 4-bit slot.
 */
using UnityEngine;

public class CUpdateShaderShow : MonoBehaviour {
	/// <summary>
	/// Hue fields hold whole numbers. A positive value wraps by modulo 12 with 0 mapped to 12, so
	/// 13 becomes 1 and 24 becomes 12.
	/// </summary>
	public float HFrom1 = 0;
	public float HTo1 = 0;
	public float HFrom2 = 0;
	public float HTo2 = 0;
	public float HFrom3 = 0;
	public float HTo3 = 0;
	/// <summary>
	/// Saturation and value targets go into the packed int as tenths, so 0.7 is stored as 7.
	/// </summary>
	public float SCrossValue = 1;
	public float VCrossValue = 1;
	/// <summary>
	/// Packed result with one 4-bit slot per setting: HFrom1 in the lowest bits, VCrossValue in the
	/// highest.
	/// </summary>
	public int OutPut = 0;
	/// <summary>
	/// One-shot flag that Update clears before unpacking InPutValue.
	/// </summary>
	public bool IsNeedConvert = false;
	public int InPutValue = 0;
	private Material m_MainMat = null;

	/// <summary>
	/// Last values applied to the material. Update treats any public field that differs from its
	/// copy as edited.
	/// </summary>
	private byte m_byHFrom1 = 0;
	private byte m_byHTo1 = 0;
	private byte m_byHFrom2 = 0;
	private byte m_byHTo2 = 0;
	private byte m_byHFrom3 = 0;
	private byte m_byHTo3 = 0;
	private byte m_bySCrossValue = 0;
	private byte m_byVCrossValue = 0;
	// Use this for initialization
	void Start () {
		UISprite sprite = gameObject.GetComponent<UISprite>();
		if (sprite != null)
		{
			m_MainMat = sprite.material;
			if(m_MainMat != null)
			{
				HFrom1 = m_MainMat.GetFloat("_HueFrom");
				if(HFrom1 > 0)
				{
					HFrom1 = HFrom1 % 12;
					if(HFrom1 == 0)
					{
						HFrom1 = 12;
					}
				}

				HTo1 = m_MainMat.GetFloat("_HueTo");
				if(HTo1 > 0)
				{
					HTo1 = HTo1 % 12;
					if(HTo1 == 0)
					{
						HTo1 = 12;
					}
				}

				HFrom2 = m_MainMat.GetFloat("_HueFrom2");
				if(HFrom2 > 0)
				{
					HFrom2 = HFrom2 % 12;
					if(HFrom2 == 0)
					{
						HFrom2 = 12;
					}
				}

				HTo2 = m_MainMat.GetFloat("_HueTo2");
				if(HTo2 > 0)
				{
					HTo2 = HTo2 % 12;
					if(HTo2 == 0)
					{
						HTo2 = 12;
					}
				}

				HFrom3 = m_MainMat.GetFloat("_HueFrom3");
				if(HFrom3 > 0)
				{
					HFrom3 = HFrom3 % 12;
					if(HFrom3 == 0)
					{
						HFrom3 = 12;
					}
				}
				
				HTo3 = m_MainMat.GetFloat("_HueTo3");
				if(HTo3 > 0)
				{
					HTo3 = HTo3 % 12;
					if(HTo3 == 0)
					{
						HTo3 = 12;
					}
				}

				// Start clamps to 1, while Update allows up to 1.5, whose 15 tenths still fit in
				// four bits.
				SCrossValue = m_MainMat.GetFloat("_SatTo");
				if(SCrossValue > 1f)
				{
					SCrossValue = 1f;
				}

				VCrossValue = m_MainMat.GetFloat("_ValTo");
				if(VCrossValue > 1f)
				{
					VCrossValue = 1f;
				}

				// Casting to byte drops the fraction, so a hue of 3.7 is stored as 3.
				m_byHFrom1 = (byte)HFrom1;
				m_byHTo1 = (byte)HTo1;

				m_byHFrom2 = (byte)HFrom2;
				m_byHTo2 = (byte)HTo2;

				m_byHFrom3 = (byte)HFrom3;
				m_byHTo3 = (byte)HTo3;

				m_bySCrossValue = (byte)(SCrossValue*10);
				m_byVCrossValue = (byte)(VCrossValue*10);

				ValueToOutPut();
			}
		}
	}


	
	void Update () {
		//Ortho camera
		if(Input.GetAxis("Mouse ScrollWheel") < 0)
		{
			this.gameObject.transform.localScale -= new Vector3(0.05f, 0.05f, 0.05f);
		}
		else if(Input.GetAxis("Mouse ScrollWheel") > 0)
		{
			this.gameObject.transform.localScale += new Vector3(0.05f, 0.05f, 0.05f);
		}

		// Runs before the change checks, so the unpacked values differ from the byte copies and
		// reach the material in this same frame.
		if(IsNeedConvert)
		{
			IsNeedConvert = false;
			InPutToValue();
		}

		if(m_MainMat != null)
		{
			bool bNeedUpdate = false;
			if(m_byHFrom1 != HFrom1)
			{
				if(HFrom1 > 0)
				{
					HFrom1 = HFrom1 % 12;
					if(HFrom1 == 0)
					{
						HFrom1 = 12;
					}
				}
				
				// Writing the truncated byte back into the field makes the field equal its copy.
				// This block then stays quiet until the field is edited again.
				m_byHFrom1 = (byte)HFrom1;
				HFrom1 = m_byHFrom1;
				m_MainMat.SetFloat("_HueFrom", HFrom1);
				bNeedUpdate = true;
			}
			
			if(m_byHTo1 != HTo1)
			{
				if(HTo1 > 0)
				{
					HTo1 = HTo1 % 12;
					if(HTo1 == 0)
					{
						HTo1 = 12;
					}
				}
				
				m_byHTo1 = (byte)HTo1;
				HTo1 = m_byHTo1;
				m_MainMat.SetFloat("_HueTo", HTo1);
				bNeedUpdate = true;
			}
			
			if(m_byHFrom2 != HFrom2)
			{
				if(HFrom2 > 0)
				{
					HFrom2 = HFrom2 % 12;
					if(HFrom2 == 0)
					{
						HFrom2 = 12;
					}
				}
				
				m_byHFrom2 = (byte)HFrom2;
				HFrom2 = m_byHFrom2;
				m_MainMat.SetFloat("_HueFrom2", HFrom2);
				bNeedUpdate = true;
			}
			
			if(m_byHTo2 != HTo2)
			{
				if(HTo2 > 0)
				{
					HTo2 = HTo2 % 12;
					if(HTo2 == 0)
					{
						HTo2 = 12;
					}
				}
				
				m_byHTo2 = (byte)HTo2;
				HTo2 = m_byHTo2;
				m_MainMat.SetFloat("_HueTo2", HTo2);
				bNeedUpdate = true;
			}
			
			if(m_byHFrom3 != HFrom3)
			{
				if(HFrom3 > 0)
				{
					HFrom3 = HFrom3 % 12;
					if(HFrom3 == 0)
					{
						HFrom3 = 12;
					}
				}
				
				m_byHFrom3 = (byte)HFrom3;
				HFrom3 = m_byHFrom3;
				m_MainMat.SetFloat("_HueFrom3", HFrom3);
				bNeedUpdate = true;
			}
			
			if(m_byHTo3 != HTo3)
			{
				if(HTo3 > 0)
				{
					HTo3 = HTo3 % 12;
					if(HTo3 == 0)
					{
						HTo3 = 12;
					}
				}
				
				m_byHTo3 = (byte)HTo3;
				HTo3 = m_byHTo3;
				m_MainMat.SetFloat("_HueTo3", HTo3);
				bNeedUpdate = true;
			}
			
			if(m_bySCrossValue != SCrossValue*10)
			{
				if(SCrossValue > 1.5f )
				{
					SCrossValue = 1.5f;
				}
				
				// A value of 0.73 becomes 7 tenths, and the field is rewritten as 0.7.
				m_bySCrossValue = (byte)(SCrossValue*10f);
				SCrossValue = m_bySCrossValue/10f;
				m_MainMat.SetFloat("_SatTo", SCrossValue);
				bNeedUpdate = true;
			}
			
			if(m_byVCrossValue != VCrossValue*10)
			{
				if(VCrossValue > 1.5f )
				{
					VCrossValue = 1.5f;
				}
				
				m_byVCrossValue = (byte)(VCrossValue*10f);
				VCrossValue = m_byVCrossValue/10f;
				m_MainMat.SetFloat("_ValTo", VCrossValue);
				bNeedUpdate = true;
			}
			
			if(bNeedUpdate)
			{
				ValueToOutPut();
				// Turning the object off and on again runs OnDisable and OnEnable on its
				// components after the material has changed.
				this.gameObject.SetActive(false);
				this.gameObject.SetActive(true);
			}
		}
	}

	void ValueToOutPut()
	{
		int A = (int)m_byHFrom1;
		int B = (int)m_byHTo1 ;
		int C = (int)m_byHFrom2 ;
		int D = (int)m_byHTo2 ;
		int E = (int)m_byHFrom3;
		int F = (int)m_byHTo3 ;
		int G = (int)m_bySCrossValue ;
		int H = (int)m_byVCrossValue ;
		
		// With H at 10, the top slot holds binary 1010, which sets bit 31 and makes OutPut
		// negative. InPutToValue still recovers each slot by shifting and masking.
		OutPut	=	(int)(A |
			B<<4 |
			C<<8 |
			D<<12|
			E<<16|
			F<<20 |
			G<<24 | H<<28 );
	}
	void InPutToValue()
	{
		int Check15 = 15;
		// Masking with 15 keeps four bits after each shift. This drops the sign bits that an
		// arithmetic shift brings in when InPutValue is negative.
		int A = (InPutValue & Check15);
		int B = (InPutValue >>4 & Check15);
		int C = (InPutValue >>8 & Check15);
		int D = (InPutValue >>12 & Check15);
		int E = (InPutValue >>16 & Check15);
		int F = (InPutValue >>20 & Check15);
		int G = (InPutValue >>24 & Check15);
		int H = (InPutValue >>28 & Check15);
		HFrom1 = (float)A;
		HTo1 = (float)B;
		HFrom2 = (float)C;
		HTo2 = (float)D;
		HFrom3 = (float)E;
		HTo3 = (float)F;
		SCrossValue = (float)G/10f;
		VCrossValue = (float)H/10f;
		
	}
}
