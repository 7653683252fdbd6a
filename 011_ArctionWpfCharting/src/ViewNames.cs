// 011's XY frame names the XY view's right-to-left zoom action RightToLeftZoomAction (025: RightToLeftZoomActionXY);
// its round view frame names the round views' action ButtonAction (025: RightToLeftZoomActionRound).
global using RightToLeftZoomAction = Arction.Wpf.Charting.RightToLeftZoomActionXY;
global using ButtonAction = Arction.Wpf.Charting.RightToLeftZoomActionRound;
