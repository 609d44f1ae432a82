AGM.Document.LoadScript("Feature3D.js");
// A block W long, H high and T thick.
var width = parseFloat(W);
var height = parseFloat(H);
var thickness = parseFloat(T);
