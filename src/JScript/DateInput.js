// 日期输入：把页面给出的日期填入编号为 id 的输入框
function DateInput(id, value) {
	var field = document.getElementById(id);
	if (field && value && !field.value) field.value = value;
}
