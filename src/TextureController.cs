/*
 * Handles mouse work on a room model: painting surfaces, dragging and turning their textures,
 * moving and turning Pinhua pieces, and placing product copies. SetSelectTexture stores the chosen
 * texture and, for "public" products, resizes the ConventionCamera render texture. Each frame
 * Update raycasts the Pinhua, House and ZhuanFeng layers in that order. A click on a House surface
 * paves it through SetNewTex, and in the same frame a ZhuanFeng strip with the same tag may be
 * repaved by SetNewZhuan. Every paving keeps a before and after ModePaving snapshot, which
 * UndoModePaving and ReductionModePaving apply one step back or forward.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class TextureController : MonoBehaviour
{
	public PavingMethod PavingType;
	public Texture2D SelectTexture;
	/// <summary>
	/// Its text is copied onto the texture's name in SetSelectTexture, and the part before the
	/// first '@' decides whether Irregular paving shows its panel.
	/// </summary>
	public string SelectTextureName = string.Empty;
	/// <summary>
	/// This holds the size last given to SetSelectTexture. A change rebuilds the render texture,
	/// and SetNewZhuan returns early while width or height is 0.
	/// </summary>
	public int width;
	public int height;
	/// <summary>
	/// Scales the mouse delta into texture offset per second while dragging.
	/// </summary>
	public float speed = 2;
	Ray ray;
	RaycastHit hit;

	/// <summary>
	/// Awake sets this, so it holds the instance that awoke last.
	/// </summary>
	public static TextureController UserTexture;
	[System.NonSerialized]
	public bool IsMove = false;
	[System.NonSerialized]
	public bool IsRotate = false;
	[System.NonSerialized]
	public int Index;

	/// <summary>
	/// These are copies of the mode settings taken in Start. They change only when GetParameter
	/// reads them again.
	/// </summary>
	private bool FloorRatain;
	private bool IsFuX;
	private bool IsFuY;
	private float JiaoDU;
	/// <summary>
	/// The drag offset kept before any rotation. A mouse-down seeds it, and every dragged frame
	/// changes it.
	/// </summary>
	private float offsetX;
	private float offsetY;
	/// <summary>
	/// Maps a strip object's name to the Vector2 TempScale in force when that strip was paved.
	/// Dragging multiplies the surface offset by it, and a missing name counts as (1, 1).
	/// </summary>
	public System.Collections.Hashtable ZFScaleList = new System.Collections.Hashtable();
	/// <summary>
	/// Tag of the House surface last dragged, rotated or paved. ZhuanFeng strips react only when
	/// their own tag matches it.
	/// </summary>
	private string TagerHouse;
	private string TexName;
	/// <summary>
	/// The offset last written to a dragged surface, which matching strips copy in the same frame.
	/// </summary>
	private Vector2 offset;
	/// <summary>
	/// Set only by a rotate click and copied onto strips. The drag code declares its own local of
	/// the same name.
	/// </summary>
	private float rag;
	/// <summary>
	/// Maps an object's name to a key built from its last paving. A new paving with an equal key
	/// changes nothing.
	/// </summary>
	private Dictionary<string, string> PavingProperties = new Dictionary<string, string>();

	public ProductModel PM;
	/// <summary>
	/// Width and height scale from the last Convention paving, stored per strip by SetNewZhuan.
	/// </summary>
	private Vector2 TempScale;

	/// <summary>
	/// One-step history: the state before (Pro) and after (Next) the last surface paving and the
	/// last strip change. Each is stored as object and cast to ModePaving when used.
	/// </summary>
	public object ProZhuan;
	public object ProZhuanFeng;
	public object NextZhuan;
	public object NextZhuanFeng;
	/// <summary>
	/// Cleared at the start of every Update. SetNewTex sets it only when a wall, floor or
	/// beijingqiang was really repaved in this frame, and only then may a click repave a strip.
	/// </summary>
	private bool IsSetTex;

	void Awake()
	{
		UserTexture = this;
	}

	void Start()
	{
		FloorRatain = ModeStaticClass.ModeClass.FloorRatain;
		IsFuX = ModeStaticClass.ModeClass.IsFuX;
		IsFuY = ModeStaticClass.ModeClass.IsFuY;
		JiaoDU = ModeStaticClass.ModeClass.JiaoDU;
	}

	void OnDestroy()
	{
		SelectTexture = null;
		ProZhuan = null;
		NextZhuan = null;
	}

	/// <summary>
	/// Reads the four mode settings again, the same way Start does.
	/// </summary>
	void GetParameter()
	{
		FloorRatain = ModeStaticClass.ModeClass.FloorRatain;
		IsFuX = ModeStaticClass.ModeClass.IsFuX;
		IsFuY = ModeStaticClass.ModeClass.IsFuY;
		JiaoDU = ModeStaticClass.ModeClass.JiaoDU;
	}

	public void SetSelectTexture(Texture2D Tex, int w, int h)
	{
		// Turning QuanjingBtn off matters because Update returns at once while it is on.
		UIController.UIObject.QuanjingBtn.isOn = false;
		// The field is cleared before the unload pass so that it no longer holds the previous
		// texture.
		SelectTexture = null;
		Resources.UnloadUnusedAssets();
		SelectTexture = Tex;
		// The texture takes its name from SelectTextureName, so that field must be set before this
		// call. The name later becomes part of the paving keys in SetNewTex.
		SelectTexture.name = SelectTextureName;

		if (LoadProduct.LoadProductObject.ProductType == "public")
		{
			// The render texture is rebuilt only when the size changes; the same size reuses it.
			if (width != w || height != h)
			{
				width = w;
				height = h;
				// The render texture of the previous size is freed before a new one replaces it.
				Destroy(PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture);
				// The high branch is taken when the screen is taller than 768 pixels, e.g. 1080 /
				// 768 ≈ 1.41.
				float screenScale = Screen.height / 768f;
				if (screenScale > 1)
				{
					// Half the tile size times the Convention scale. For example 1000×600 at scale
					// 1 gives 500 and 300, which the next step makes a 500×500 square.
					int ws = Mathf.FloorToInt(width * ConventionController.UserConvention.WidthScale * 0.5f);
					int hs = Mathf.FloorToInt(height * ConventionController.UserConvention.HeightScale * 0.5f);

					// Both sides take the larger value, so the render texture is always square.
					if (ws > hs)
					{
						hs = ws;
					}
					else
					{
						ws = hs;
					}

					// The high branch clamps the side to 300..1200. The low branch below uses
					// 200..800 and ignores the Convention scale; e.g. 300×200 gives 150, which is
					// raised to 200.
					if (ws > 1200)
					{
						ws = 1200;
						hs = 1200;
					}
					if (ws < 300)
					{
						ws = 300;
						hs = 300;
					}
					PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture = new RenderTexture(ws, hs, 0, RenderTextureFormat.ARGB32);
				}
				else
				{
					int ws = Mathf.FloorToInt(width * 0.5f);
					int hs = Mathf.FloorToInt(height * 0.5f);

					if (ws > hs)
					{
						hs = ws;
					}
					else
					{
						ws = hs;
					}

					if (ws > 800)
					{
						ws = 800;
						hs = 800;
					}
					if (ws < 200)
					{
						ws = 200;
						hs = 200;
					}
					PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture = new RenderTexture(ws, hs, 0, RenderTextureFormat.ARGB32);
				}
				PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture.anisoLevel = 16;
				PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;
			}
			// setModeTexture runs on every call, after any resize, whether or not the size
			// changed.
			ConventionController.UserConvention.setModeTexture();
			// Irregular paving shows its panel only when the name's first part is not "组合铺贴", the
			// series is not "ZJBDX", and no cut or texture change is running. Otherwise it is
			// cancelled, unless Pinhua is changing textures.
			if (PavingType == PavingMethod.Irregular && PM == ProductModel.NONE)
			{
				if (SelectTextureName.Split('@')[0] != "组合铺贴" && LoadProduct.LoadProductObject.XilieName != "ZJBDX")
				{
					if (!CutController.UserCut.IsCut && !CombinationClass.CmbObject.IsChangeTexture && !PinhuaController.UserController.IsChangeTexture)
					{
						UIController.UIObject.Irregular_Show();
					}
					IrregularController.UserIrregular.SetTexture();
				}
				else if (!PinhuaController.UserController.IsChangeTexture)
				{
					UIController.UIObject.Irregular_Canel();
				}
			}
		}
	}


	// Update is called once per frame
	void Update()
	{
		// Cleared before any early return so that a paving from an earlier frame cannot unlock
		// strip repaving.
		IsSetTex = false;
		if (PinhuaController.UserController.CreatPinhua || UIController.UIObject.QuanjingBtn.isOn) { return; }
		if (PM == ProductModel.NONE)
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// A hit on the Pinhua layer ends the frame after handling, so House and ZhuanFeng are
			// not checked while the pointer is over a Pinhua piece.
			if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")))
			{
				if (IPointerOverUI.Instance.IsPointerOverUIObject()) { return; }
				if (hit.collider.tag == "pinhua")
				{
					//移动拼花
					if (Input.GetMouseButton(0) && IsMove)
					{
						Rect screen = new Rect(0, 0, Screen.width, Screen.height);
						// The piece moves to the hit point but keeps its own height. The move is
						// skipped if that point would project off screen.
						Vector3 pointer = Camera.main.WorldToScreenPoint(new Vector3(hit.point.x, hit.transform.position.y, hit.point.z));
						if (screen.Contains(pointer))
						{
							hit.collider.transform.position = new Vector3(hit.point.x, hit.transform.position.y, hit.point.z);
						}
					}
					//旋转拼花
					if (Input.GetMouseButtonDown(0) && IsRotate)
					{
						// A rotate click switches yaw between 0 and 90. Any angle of 90 or more
						// goes back to 0, and the x angle is kept.
						if (hit.transform.rotation.eulerAngles.y >= 90)
						{
							hit.collider.transform.rotation = Quaternion.Euler(hit.collider.transform.eulerAngles.x, 0, 0);
						}
						else
						{
							hit.collider.transform.rotation = Quaternion.Euler(hit.collider.transform.eulerAngles.x, 90, 0);
						}
					}
				}
				return;
			}

			else if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("House")))
			{
				if (IPointerOverUI.Instance.IsPointerOverUIObject()) { return; }
				// While dragging, offsetX and offsetY are moved in an unrotated frame. They are
				// then turned by JiaoDU (floors only) and by _Thta before being written as
				// mainTextureOffset.
				if (Input.GetMouseButton(0) && IsMove)
				{
					float rag = hit.collider.gameObject.GetComponent<Renderer>().material.GetFloat("_Thta");
					if (Input.GetMouseButtonDown(0))
					{
						// A drag starts from this surface's own offset, turned back by the angles
						// applied below (the mode's JiaoDU on floors, then _Thta).
						float back = -(rag + (hit.collider.tag == "floor" ? JiaoDU : 0));
						Vector2 now = hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset;
						offsetX = now.x * Mathf.Cos(back) - now.y * Mathf.Sin(back);
						offsetY = now.x * Mathf.Sin(back) + now.y * Mathf.Cos(back);
					}
					if (hit.collider.tag == "floor")
					{
						// IsFuX and IsFuY reverse the sign of a mouse axis. For example MoveX 3,
						// deltaTime 0.02 and speed 2 gives offsetX -= 0.12, or += 0.12 when IsFuX
						// is set.
						int FuX = 1;
						int FuY = 1;
						if (IsFuX)
						{
							FuX = -1;
						}
						if (IsFuY)
						{
							FuY = -1;
						}
						// With FloorRatain, mouse X drives offsetX. Without it the axes swap, and
						// mouse X drives offsetY.
						if (FloorRatain)
						{
							offsetX -= MouseMoveClass.MoveX() * Time.deltaTime * speed * FuX;
							offsetY -= MouseMoveClass.MoveY() * Time.deltaTime * speed * FuY;
						}
						else
						{
							offsetY -= MouseMoveClass.MoveX() * Time.deltaTime * speed * FuX;
							offsetX -= MouseMoveClass.MoveY() * Time.deltaTime * speed * FuY;
						}

						// When an angle is 0 its rotation is skipped. With both angles non-zero,
						// the vector is turned by JiaoDU and then by rag, which is the same as one
						// turn by their sum and matches the inverse used on mouse-down.
						if (JiaoDU == 0)
						{
							if (rag == 0)
							{
								hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offsetX, offsetY);
							}
							else
							{
								Vector2 pin = new Vector2(offsetX * Mathf.Cos(rag) - offsetY * Mathf.Sin(rag), offsetX * Mathf.Sin(rag) + offsetY * Mathf.Cos(rag));
								hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset = pin;
							}
						}
						else
						{
							if (rag == 0)
							{
								Vector2 pin = new Vector2(offsetX * Mathf.Cos(JiaoDU) - offsetY * Mathf.Sin(JiaoDU), offsetX * Mathf.Sin(JiaoDU) + offsetY * Mathf.Cos(JiaoDU));
								hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset = pin;
							}
							else
							{
								Vector2 co = new Vector2(offsetX * Mathf.Cos(JiaoDU) - offsetY * Mathf.Sin(JiaoDU), offsetX * Mathf.Sin(JiaoDU) + offsetY * Mathf.Cos(JiaoDU));
								Vector2 pin = new Vector2(co.x * Mathf.Cos(rag) - co.y * Mathf.Sin(rag), co.x * Mathf.Sin(rag) + co.y * Mathf.Cos(rag));
								hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset = pin;
							}
						}
					}
					else
					{
						// Walls and other non-floor surfaces ignore the flip, swap and JiaoDU
						// settings and turn only by _Thta.
						offsetX -= MouseMoveClass.MoveX() * Time.deltaTime * speed;
						offsetY -= MouseMoveClass.MoveY() * Time.deltaTime * speed;

						if (rag == 0)
						{
							hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offsetX, offsetY);
						}
						else
						{
							Vector2 pin = new Vector2(offsetX * Mathf.Cos(rag) - offsetY * Mathf.Sin(rag), offsetX * Mathf.Sin(rag) + offsetY * Mathf.Cos(rag));
							hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset = pin;
						}
					}
					// Saved so that ZhuanFeng strips with this tag, checked later in the same
					// frame, can copy the offset.
					offset = hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset;
					TagerHouse = hit.collider.tag;
				}
				//旋转纹理
				if (Input.GetMouseButtonDown(0))
				{
					if (IsRotate)
					{

						// Steps _Thta through 0 → 0.786 → 1.57 → 2.355 → 0. The checks run in
						// sequence, but each new n is tested against v, not n, so one click moves
						// one step. A value outside this cycle resets to 0.
						float v = hit.collider.gameObject.GetComponent<Renderer>().material.GetFloat("_Thta");
						float n = 0;
						if (v == 0)
						{
							n = 0.786f;
						}
						if (v == 0.786f)
						{
							n = 1.57f;
						}
						if (v == 1.57f)
						{
							n = 2.355f;
						}
						if (v == 2.355f)
						{
							n = 0;
						}
						hit.collider.gameObject.GetComponent<Renderer>().material.SetFloat("_Thta", n);
						rag = n;
						TagerHouse = hit.collider.tag;
					}
				}
				//设置联动纹理
				if (Input.GetMouseButtonDown(0))
				{
					// A plain click, with neither move nor rotate active, paves the surface.
					if (!IsMove && !IsRotate)
					{
						SetNewTex(hit.collider.tag, hit.collider.gameObject);
						TagerHouse = hit.collider.tag;
					}
				}
			}

			//设置转缝材质
			if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("ZhuanFeng")))
			{
				if (IPointerOverUI.Instance.IsPointerOverUIObject()) { return; }
				//移动转缝
				if (Input.GetMouseButton(0) && IsMove && hit.collider.tag == TagerHouse)
				{
					float xs = 1;
					float ys = 1;
					// A strip with no stored scale copies the surface offset unchanged.
					if (ZFScaleList.Contains(hit.collider.gameObject.name))
					{
						xs = ((Vector2)ZFScaleList[hit.collider.gameObject.name]).x;
						ys = ((Vector2)ZFScaleList[hit.collider.gameObject.name]).y;
					}
					hit.collider.gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset.x * xs, offset.y * ys);
				}
				//旋转转缝
				if (Input.GetMouseButtonDown(0))
				{
					if (IsRotate && hit.collider.tag == TagerHouse)
					{
						hit.collider.gameObject.GetComponent<Renderer>().material.SetFloat("_Thta", rag);
					}
					// A strip is repaved only in a frame where the same click just repaved a
					// surface with a matching tag.
					if (!IsRotate && !IsMove && hit.collider.tag == TagerHouse && IsSetTex)
					{
						SetNewZhuan(hit.collider.tag, hit.collider.gameObject);
					}
				}
			}
		}
		else if (PM == ProductModel.Creat)
		{
			// Creat mode does nothing for the "ZDYHP" or "ZJBDX" series or before a texture is
			// selected, and it stops when the ray touches a Pinhua collider.
			if (LoadProduct.LoadProductObject.XilieName == "ZDYHP" || LoadProduct.LoadProductObject.XilieName == "ZJBDX" || SelectTexture == null)
			{
				return;
			}
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")) && hit.collider != null)
			{
				return;
			}
			if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("House")))
			{
				if (IPointerOverUI.Instance.IsPointerOverUIObject()) { return; }
				if (Input.GetMouseButtonDown(0) && !IsMove && !IsRotate)
				{
					if (hit.collider.tag == "wall" || hit.collider.tag == "floor" || hit.collider.tag == "beijingqiang")
					{
						// Makes a copy of the ProductModeBase prefab under the model's parent and
						// puts the selected texture on its "Zhuan" child. The copy is placed at
						// the hit point with its up axis along the surface normal.
						GameObject product = Instantiate(Resources.Load("Profers/ProductModeBase")) as GameObject;
						product.transform.SetParent(ModeStaticClass.ModeClass.transform.parent);
						product.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture = SelectTexture;
						// Index only grows, so copies get numbered names such as Product0,
						// Product1 and so on.
						product.name = "Product" + Index.ToString();
						Index++;
						product.transform.position = hit.point;
						product.transform.up = hit.normal;
					}
				}
			}
		}
	}

	/// <summary>
	/// Chooses the texture and scale from the paving type, builds a key from target, mode, texture
	/// and tiling, and repaves only when that key differs from the stored one. The state before and
	/// after the change is recorded for undo and redo. For product types other than "public",
	/// newTexture stays null and only the yaoxian and beijingqiang branches can act.
	/// </summary>
	void SetNewTex(string _tag, GameObject _target)
	{
		Texture2D newTexture = null;
		float TempWsacle = 0;
		float TempHsacle = 0;
		int UseTextureWidth = 0;
		int UseTextureHeight = 0;
		string MingCheng = string.Empty;

		if (LoadProduct.LoadProductObject.ProductType == "public")
		{
			if (PavingType == PavingMethod.Convention)
			{
				if (ConventionController.UserConvention.ConventionTexture != null)
				{
					newTexture = ConventionController.UserConvention.ConventionTexture;
				}
				else
				{
					// If the Convention texture has not been built yet, it is built here. A null
					// result leaves the surface as it is.
					newTexture = ConventionController.UserConvention.CreatConventionTexture();
				}

				if (newTexture != null)
				{
					TempScale = new Vector2(ConventionController.UserConvention.WidthScale, ConventionController.UserConvention.HeightScale);
					TempWsacle = ConventionController.UserConvention.WidthScale;
					TempHsacle = ConventionController.UserConvention.HeightScale;
					UseTextureWidth = width;
					UseTextureHeight = height;
				}
				else
				{
					return;
				}
			}
			else if (PavingType == PavingMethod.Irregular)
			{
				newTexture = IrregularController.UserIrregular.IrregularTexture;
				MingCheng = IrregularController.UserIrregular.IrregularCN;
				if (newTexture != null)
				{
					// Irregular paving uses one SizeScaleValue for both axes and takes its size
					// from the Irregular generator, not from width and height.
					TempWsacle = IrregularController.UserIrregular.SizeScaleValue;
					TempHsacle = IrregularController.UserIrregular.SizeScaleValue;
					UseTextureWidth = IrregularController.UserIrregular.Width;
					UseTextureHeight = IrregularController.UserIrregular.Height;
				}
				else
				{
					return;
				}
			}
		}

		// The key must exist before the comparison below and before RecordModePaving reads
		// PavingProperties[mode.name].
		if (!PavingProperties.ContainsKey(_target.name))
		{
			PavingProperties.Add(_target.name, string.Empty);
		}

		switch (_tag)
		{
			case "wall":
				if (LoadProduct.LoadProductObject.ProductType == "public")
				{
					// Tiling is the surface size divided by the scaled tile size. For example
					// Wall_width 3000 with a 600 px tile at scale 1 repeats 5 times.
					float _tilingx = SceneModeUVSize.Wall_width / (UseTextureWidth * TempWsacle);
					float _tilingy = SceneModeUVSize.Wall_height / (UseTextureHeight * TempHsacle);
					MingCheng = MingCheng + _target.name + ConventionController.UserConvention.CvMode.name + newTexture.name + new Vector2(_tilingx, _tilingy);
					if (MingCheng != PavingProperties[_target.name])
					{
						// The snapshot is taken before the change and again after it. ProZhuanFeng
						// is cleared, so an undo restores a strip only if this click then repaves
						// one.
						ProZhuan = RecordModePaving(_target, true);
						PavingProperties[_target.name] = MingCheng;
						IsSetTex = true;
						ProZhuanFeng = null;
						newTexture.wrapMode = TextureWrapMode.Repeat;
						_target.GetComponent<MeshRenderer>().material.mainTexture = newTexture;
						_target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(_tilingx, _tilingy);
						NextZhuan = RecordModePaving(_target, true);
						UIController.UIObject.ChexiaoBtn.interactable = true;
						UIController.UIObject.HuanyuanBtn.interactable = false;
					}
				}
				break;

			case "floor":
				if (LoadProduct.LoadProductObject.ProductType == "public")
				{
					float _tilingx = SceneModeUVSize.floor_width / (UseTextureWidth * TempWsacle);
					float _tilingy = SceneModeUVSize.floor_height / (UseTextureHeight * TempHsacle);
					MingCheng = MingCheng + _target.name + ConventionController.UserConvention.CvMode.name + newTexture.name + new Vector2(_tilingx, _tilingy);

					if (MingCheng != PavingProperties[_target.name])
					{
						ProZhuan = RecordModePaving(_target, true);
						PavingProperties[_target.name] = MingCheng;
						IsSetTex = true;
						ProZhuanFeng = null;
						newTexture.wrapMode = TextureWrapMode.Repeat;
						_target.GetComponent<MeshRenderer>().material.mainTexture = newTexture;
						_target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(_tilingx, _tilingy);
						NextZhuan = RecordModePaving(_target, true);
						UIController.UIObject.ChexiaoBtn.interactable = true;
						UIController.UIObject.HuanyuanBtn.interactable = false;
					}
				}
				break;

			case "yaoxian":
				if (LoadProduct.LoadProductObject.ProductType == "yaoxian")
				{
					MingCheng = MingCheng + _target.name + SelectTexture.name + new Vector2(SelectTexture.width, SelectTexture.height);

					if (MingCheng != PavingProperties[_target.name])
					{
						ProZhuan = RecordModePaving(_target, true);
						PavingProperties[_target.name] = MingCheng;
						// A yaoxian paving leaves IsSetTex false and clears both strip records, so
						// no strip follows it.
						IsSetTex = false;
						ProZhuanFeng = null;
						NextZhuanFeng = null;
						float _tilingx = SceneModeUVSize.yaoxian_width / (float)SelectTexture.width;
						_target.GetComponent<MeshRenderer>().material.mainTexture = GlobeClass.ApplyTextureByTextureOfMips(SelectTexture);
						if (_target.GetComponent<MeshRenderer>().material.mainTexture.name != string.Empty)
						{
							_target.GetComponent<MeshRenderer>().material.mainTexture.name = "腰线" + "@@" + _target.GetComponent<MeshRenderer>().material.mainTexture.name;
						}
						_target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(_tilingx, 1);
						// The object's y scale follows the texture height: 120 px gives 1.2.
						// Tiling runs along x only, yaoxian_width divided by the texture width.
						_target.GetComponent<Transform>().localScale = new Vector3(_target.GetComponent<Transform>().localScale.x, SelectTexture.height / 100.0f, _target.GetComponent<Transform>().localScale.z);

						NextZhuan = RecordModePaving(_target, true);
						UIController.UIObject.ChexiaoBtn.interactable = true;
						UIController.UIObject.HuanyuanBtn.interactable = false;
					}
				}
				break;

			case "beijingqiang":
				float _w = 0;
				float _h = 0;
				// The wall's length is taken from x when x is longer than 1 unit, and from z
				// otherwise. The value is multiplied by 1000, so 2.4 × 2.8 units becomes 2400 ×
				// 2800.
				if (_target.GetComponent<MeshRenderer>().bounds.size.x > 1)
				{
					_w = _target.GetComponent<MeshRenderer>().bounds.size.x * 1000;
					_h = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
				}
				else
				{
					_w = _target.GetComponent<MeshRenderer>().bounds.size.z * 1000;
					_h = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
				}
				if (LoadProduct.LoadProductObject.ProductType == "public")
				{
					float _tilingx = _w / (UseTextureWidth * TempWsacle);
					float _tilingy = _h / (UseTextureHeight * TempHsacle);
					
					newTexture.wrapMode = TextureWrapMode.Repeat;
					MingCheng = MingCheng + _target.name + ConventionController.UserConvention.CvMode.name + newTexture.name + new Vector2(_tilingx, _tilingy);
					if (MingCheng != PavingProperties[_target.name])
					{
						ProZhuan = RecordModePaving(_target, true);
						PavingProperties[_target.name] = MingCheng;
						IsSetTex = true;
						ProZhuanFeng = null;
						newTexture.wrapMode = TextureWrapMode.Repeat;
						_target.GetComponent<MeshRenderer>().material.mainTexture = newTexture;
						_target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(_tilingx, _tilingy);
						NextZhuan = RecordModePaving(_target, true);
						UIController.UIObject.ChexiaoBtn.interactable = true;
						UIController.UIObject.HuanyuanBtn.interactable = false;
					}
				}
				else if (LoadProduct.LoadProductObject.ProductType == "beijingqiang")
				{
					// For beijingqiang products the selected texture is stretched once over the
					// whole surface.
					float _tilingx = 1;
					float _tilingy = 1;
					MingCheng = MingCheng + _target.name + SelectTexture.name + SelectTexture.width.ToString() + SelectTexture.height.ToString();
					if (MingCheng != PavingProperties[_target.name])
					{
						ProZhuan = RecordModePaving(_target, true);
						PavingProperties[_target.name] = MingCheng;
						IsSetTex = true;
						ProZhuanFeng = null;
						_target.GetComponent<MeshRenderer>().material.mainTexture = SelectTexture;
						if (_target.GetComponent<MeshRenderer>().material.mainTexture.name != string.Empty)
						{
							_target.GetComponent<MeshRenderer>().material.mainTexture.name = "背景墙" + "@@" + _target.GetComponent<MeshRenderer>().material.mainTexture.name;
						}
						_target.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(_tilingx, _tilingy);
						NextZhuan = RecordModePaving(_target, true);
						UIController.UIObject.ChexiaoBtn.interactable = true;
						UIController.UIObject.HuanyuanBtn.interactable = false;
					}
				}
				break;
		}
		// Runs on every call, even when nothing was repaved.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// For Irregular paving the strip is only hidden. For Convention paving its renderer is shown
	/// or hidden by ModeNoZhuanFeng, and its tiling is set from the raw width and height, without
	/// the Convention scale. The TempScale used for dragging is also stored. Snapshots before and
	/// after go to ProZhuanFeng and NextZhuanFeng.
	/// </summary>
	void SetNewZhuan(string _tag, GameObject _target)
	{
		if (PavingType == PavingMethod.Irregular)
		{
			ProZhuanFeng = RecordModePaving(_target, false);
			_target.GetComponent<MeshRenderer>().enabled = false;
			NextZhuanFeng = RecordModePaving(_target, false);
		}
		else
		{
			if (ConventionController.UserConvention.CvMode != null)
			{
				// Returns early so that the tiling divisions below never divide by 0.
				if (width == 0 || height == 0)
				{
					return;
				}
				if (!ZFScaleList.Contains(_target.name))
				{
					ZFScaleList.Add(_target.name, TempScale);
				}
				else
				{
					ZFScaleList[_target.name] = TempScale;
				}
				switch (_tag)
				{
					case "wall":
						if (LoadProduct.LoadProductObject.ProductType == "public")
						{
							ProZhuanFeng = RecordModePaving(_target, false);
							// The renderer is shown when ModeNoZhuanFeng is true and hidden when
							// it is false.
							if (ConventionController.UserConvention.ModeNoZhuanFeng)
							{

								_target.GetComponent<MeshRenderer>().enabled = true;
							}
							else
							{

								_target.GetComponent<MeshRenderer>().enabled = false;
							}
							float _tilingx = (float)SceneModeUVSize.Wall_width / (float)width;
							float _tilingy = (float)SceneModeUVSize.Wall_height / (float)height;
							_target.GetComponent<Renderer>().material.mainTextureScale = new Vector2(_tilingx, _tilingy);
							NextZhuanFeng = RecordModePaving(_target, false);
						}
						//      地板      //
						break;

					case "floor":
						if (LoadProduct.LoadProductObject.ProductType == "public")
						{
							ProZhuanFeng = RecordModePaving(_target, false);
							if (ConventionController.UserConvention.ModeNoZhuanFeng)
							{

								_target.GetComponent<MeshRenderer>().enabled = true;
							}
							else
							{

								_target.GetComponent<MeshRenderer>().enabled = false;
							}
							float _tilingx = (float)SceneModeUVSize.floor_width / (float)width;
							float _tilingy = (float)SceneModeUVSize.floor_height / (float)height;
							_target.GetComponent<Renderer>().material.mainTextureScale = new Vector2(_tilingx, _tilingy);
							NextZhuanFeng = RecordModePaving(_target, false);
						}
						break;

					case "beijingqiang":
						// The record is taken before the product-type check, so non-public
						// beijingqiang strips are hidden and can still be undone.
						ProZhuanFeng = RecordModePaving(_target, false);
						if (LoadProduct.LoadProductObject.ProductType == "public")
						{
							if (ConventionController.UserConvention.ModeNoZhuanFeng)
							{

								_target.GetComponent<MeshRenderer>().enabled = true;
							}
							else
							{

								_target.GetComponent<MeshRenderer>().enabled = false;
							}
							float _w = 0;
							float _h = 0;
							if (_target.GetComponent<MeshRenderer>().bounds.size.x > 1)
							{
								_w = _target.GetComponent<MeshRenderer>().bounds.size.x * 1000;
								_h = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
							}
							else
							{
								_w = _target.GetComponent<MeshRenderer>().bounds.size.z * 1000;
								_h = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
							}
							float _tilingx = _w / width;
							float _tilingy = _h / height;
							_target.GetComponent<Renderer>().material.mainTextureScale = new Vector2(_tilingx, _tilingy);
						}
						else
						{
							_target.GetComponent<MeshRenderer>().enabled = false;
						}
						NextZhuanFeng = RecordModePaving(_target, false);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Takes a snapshot of the renderer state and texture transform. When IsTexture is false,
	/// texture, local scale and key are not recorded, so strip snapshots restore only visibility,
	/// tiling and offset. Each call reads material, which gives that renderer its own material
	/// instance.
	/// </summary>
	public ModePaving RecordModePaving(GameObject mode, bool IsTexture)
	{
		ModePaving r;
		r = new ModePaving();
		r.ModeName = mode.name;
		if (IsTexture)
		{
			r.ModeLocalScale = mode.transform.localScale;
			r.ModeTexture = mode.GetComponent<MeshRenderer>().material.mainTexture;
			// Throws if the name has no entry. SetNewTex adds the entry before recording.
			r.PavingPropertie = PavingProperties[mode.name];
		}
		r.Meshenable = mode.GetComponent<MeshRenderer>().enabled;
		r.Tiling = mode.GetComponent<MeshRenderer>().material.mainTextureScale;
		r.Offset = mode.GetComponent<MeshRenderer>().material.mainTextureOffset;
		return r;
	}

	/// <summary>
	/// Applies the state before the last paving to the object found by name under the model's
	/// parent, so names must stay unique and unchanged. Only one step is kept: each new paving
	/// replaces the records.
	/// </summary>
	public void UndoModePaving()
	{

		if (ProZhuan != null)
		{
			ModePaving zhuan = (ModePaving)ProZhuan;
			GameObject mode = ModeStaticClass.ModeClass.transform.parent.Find(zhuan.ModeName).gameObject;
			mode.GetComponent<MeshRenderer>().material.mainTexture = zhuan.ModeTexture;
			mode.GetComponent<MeshRenderer>().enabled = zhuan.Meshenable;
			mode.GetComponent<MeshRenderer>().material.mainTextureScale = zhuan.Tiling;
			mode.GetComponent<MeshRenderer>().material.mainTextureOffset = zhuan.Offset;
			mode.transform.localScale = zhuan.ModeLocalScale;
			PavingProperties[zhuan.ModeName] = zhuan.PavingPropertie;
			// Grout is restored only when the last paving also recorded grout: each paving clears
			// these records and the grout pass records them again when its click hit a strip.
			if (ProZhuanFeng != null)
			{
				ModePaving zhuanfeng = (ModePaving)ProZhuanFeng;
				GameObject mode_zhuanfeng = ModeStaticClass.ModeClass.transform.parent.Find(zhuanfeng.ModeName).gameObject;
				mode_zhuanfeng.GetComponent<MeshRenderer>().enabled = zhuanfeng.Meshenable;
				mode_zhuanfeng.GetComponent<MeshRenderer>().material.mainTextureScale = zhuanfeng.Tiling;
				mode_zhuanfeng.GetComponent<MeshRenderer>().material.mainTextureOffset = zhuanfeng.Offset;
			}
		}
	}
	/// <summary>
	/// Applies the state after the last paving. ProZhuan and NextZhuan are always set together, so
	/// checking ProZhuan also guards NextZhuan. The strip part is likewise guarded by ProZhuanFeng,
	/// which is set together with NextZhuanFeng.
	/// </summary>
	public void ReductionModePaving()
	{

		if (ProZhuan != null)
		{
			ModePaving zhuan = (ModePaving)NextZhuan;
			GameObject mode = ModeStaticClass.ModeClass.transform.parent.Find(zhuan.ModeName).gameObject;
			mode.GetComponent<MeshRenderer>().material.mainTexture = zhuan.ModeTexture;
			mode.GetComponent<MeshRenderer>().enabled = zhuan.Meshenable;
			mode.GetComponent<MeshRenderer>().material.mainTextureScale = zhuan.Tiling;
			mode.GetComponent<MeshRenderer>().material.mainTextureOffset = zhuan.Offset;
			mode.transform.localScale = zhuan.ModeLocalScale;
			PavingProperties[zhuan.ModeName] = zhuan.PavingPropertie;
			if (ProZhuanFeng != null)
			{
				ModePaving zhuanfeng = (ModePaving)NextZhuanFeng;
				GameObject mode_zhuanfeng = ModeStaticClass.ModeClass.transform.parent.Find(zhuanfeng.ModeName).gameObject;
				mode_zhuanfeng.GetComponent<MeshRenderer>().enabled = zhuanfeng.Meshenable;
				mode_zhuanfeng.GetComponent<MeshRenderer>().material.mainTextureScale = zhuanfeng.Tiling;
				mode_zhuanfeng.GetComponent<MeshRenderer>().material.mainTextureOffset = zhuanfeng.Offset;
			}
		}
	}
}//TextureController
