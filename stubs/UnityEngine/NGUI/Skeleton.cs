// Stand-in for the NGUI interface kit: the widget types that the game's scripts name.
using UnityEngine;

public class UIWidget : MonoBehaviour { }
public class UILabel : UIWidget { }
public class UISprite : UIWidget { }
public class UITexture : UIWidget { }
public class UIAtlas : MonoBehaviour { }
public class UIButton : MonoBehaviour { }
public class UIInput : MonoBehaviour { }
public class UIRoot : MonoBehaviour { }
public class UIGrid : MonoBehaviour { }
public class UIPanel : MonoBehaviour { }
public class UITweener : MonoBehaviour { }
public class TweenPosition : UITweener { }
public class TweenScale : UITweener { }
public class TweenRotation : UITweener { }
public class TweenAlpha : UITweener { }
