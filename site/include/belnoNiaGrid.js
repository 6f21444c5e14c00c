// Row selection of the CRMWebGrid: the ids of the checked rows are kept in the grid's hidden field
// <grid>__SelectedIDs as ";id;id" (CRMWebGrid.MassDelete/MassExport read it back).

function SelectCheckBoxClicked(selectedIDs, checkBox, selectAll)
{
	var ids = selectedIDs.value.split(';');
	var kept = [];
	for (var i = 0; i < ids.length; i++)
		if (ids[i] != '' && ids[i] != checkBox.value) kept.push(ids[i]);
	if (checkBox.checked) kept.push(checkBox.value);
	selectedIDs.value = kept.length > 0 ? ';' + kept.join(';') : '';
	if (!checkBox.checked && selectAll) selectAll.checked = false;
}

function SelectAllCheckBoxes(form, selectedIDs, checkBoxName, checked)
{
	for (var i = 0; i < form.elements.length; i++)
	{
		var e = form.elements[i];
		if (e.type == 'checkbox' && e.name && e.name.length >= checkBoxName.length
			&& e.name.substring(e.name.length - checkBoxName.length) == checkBoxName)
		{
			e.checked = checked;
			SelectCheckBoxClicked(selectedIDs, e, null);
		}
	}
}
