// 弹出窗口
function ShowDialog(url, width, height) {
	window.open(url, '_blank', 'width=' + width + ',height=' + height + ',scrollbars=yes,resizable=yes');
	return false;
}
