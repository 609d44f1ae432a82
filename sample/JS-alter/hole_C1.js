// Piece C1: a hole at the middle of the block.
var holeX = width / 2;
