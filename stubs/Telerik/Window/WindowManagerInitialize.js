// Stand-in for Telerik's RadWindowManager init script resource (string.Format template of 017 RadWindowManager.InitScript)
window["{0}"] = RadWindowNamespace.CreateManager({{ClientID:"{0}",Width:"{14}",Height:"{15}",Title:"{18}",Modal:{23},VisibleOnPageLoad:{26},OnClientShow:"{9}",OnClientClose:"{10}",UseClassicWindows:{4}}});
