public delegate void OnClickEventHandler();
