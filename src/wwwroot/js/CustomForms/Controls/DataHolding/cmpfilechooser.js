// Page functions of CmpFileChooser: its button is a span, and the real file input is hidden.

// Enter (on key press) or Space (on key up) opens the file input, as on a button.
function OnUploadLabelKeyUpKeyPress(event, input) {
    if ((event.type === 'keypress' && event.key === 'Enter') || (event.type === 'keyup' && event.key === ' ')) {
        event.preventDefault();
        input.click();
    }
}

// Shows the chosen file's name in the read-only text box.
function OnUploadFileInputChange(input, textBox) {
    textBox.value = input.files.length > 0 ? input.files[0].name : '';
}
