// 全选：把表单中所有复选框设为与 box 相同
function CheckAll(box) {
	var elements = box.form.elements;
	for (var i = 0; i < elements.length; i++) {
		if (elements[i].type == 'checkbox') elements[i].checked = box.checked;
	}
}
