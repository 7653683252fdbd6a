// 011's XY frame names the XY view's right-to-left zoom action RightToLeftZoomAction (025: RightToLeftZoomActionXY).
global using RightToLeftZoomAction = Arction.Wpf.Charting.RightToLeftZoomActionXY;
