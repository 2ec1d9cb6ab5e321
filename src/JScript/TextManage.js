// 正文字号与评论字数
function FontSize(id, size) {
	document.getElementById(id).style.fontSize = size + 'px';
}
function CheckLength(field, max) {
	if (field.value.length > max) {
		alert('内容不能超过' + max + '个字符');
		field.value = field.value.substring(0, max);
		return false;
	}
	return true;
}
