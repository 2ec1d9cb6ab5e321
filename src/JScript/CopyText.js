// 复制编号为 id 的输入框中的文字
function CopyText(id) {
	var field = document.getElementById(id);
	field.select();
	document.execCommand('copy');
}
