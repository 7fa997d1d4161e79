// Browser functions the library's components call through JS interop; a host page includes this
// script once.
window.jsFunctionsCore = {
    // Adds the stylesheet to the page unless it is there already.
    loadCss: function (url) {
        if (document.querySelector('link[href="' + url + '"]')) return;
        var link = document.createElement('link');
        link.rel = 'stylesheet';
        link.href = url;
        document.head.appendChild(link);
    },
    // Adds the script to the page unless it is there already.
    loadJavascript: function (url) {
        if (document.querySelector('script[src="' + url + '"]')) return;
        var script = document.createElement('script');
        script.src = url;
        document.head.appendChild(script);
    }
};

window.anchorLink = {
    scrollIntoView: function (id) {
        var element = document.getElementById(id);
        if (element) element.scrollIntoView();
    }
};

window.exampleJsFunctions = {
    showPrompt: function (message) {
        return prompt(message, '');
    }
};
