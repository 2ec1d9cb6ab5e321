// µ¯³ö´°¿Ú
function ShowDialog(url, width, height) {
	window.open(url, '_blank', 'width=' + width + ',height=' + height + ',scrollbars=yes,resizable=yes');
	return false;
}
