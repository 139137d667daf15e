// Client functions called by the site's pages (mnemoscheme, sound, error page, collapsed panels, commands frame).

// Mnemoscheme image refresh.
var AutoRefreshEnabled = true;
var RefreshTimer = null;

function MnemoschemeImage() {
    var maps = document.getElementsByTagName('img');
    for (var i = 0; i < maps.length; i++) {
        if (maps[i].src && maps[i].src.indexOf('Mnemoscheme.ashx') >= 0) return maps[i];
    }
    return null;
}

function Refresh() {
    var image = MnemoschemeImage();
    if (image) {
        var src = image.src.replace(/&_ts=\d+/, '');
        image.src = src + '&_ts=' + new Date().getTime();
    }
    if (typeof HotSpotsUpdate == 'function') HotSpotsUpdate();
    return false;
}

function ApplyRefreshRate() {
    var box = document.getElementById('m_refreshRateTextBox');
    var seconds = box ? parseFloat(box.value) : NaN;
    if (RefreshTimer) window.clearInterval(RefreshTimer);
    RefreshTimer = null;
    if (!isNaN(seconds) && seconds > 0) {
        AutoRefreshEnabled = true;
        RefreshTimer = window.setInterval(function () { if (AutoRefreshEnabled) Refresh(); }, seconds * 1000);
    }
    return true;
}

function DisableRefreshRate() {
    if (RefreshTimer) window.clearInterval(RefreshTimer);
    RefreshTimer = null;
    return false;
}

// Refreshes the image a few times after an action so that its result shows.
function AssociatedClick(delay, count) {
    for (var i = 1; i <= count; i++) window.setTimeout(Refresh, delay * i);
}

function StartPreloaderProgressTimeout(timeout) {
    document.body.style.cursor = 'wait';
    window.setTimeout(function () { document.body.style.cursor = 'default'; }, timeout);
}

// Callback results of hot-spot clicks are scripts to run.
function HotSpotClicked(result, context) {
    if (result) eval(result);
}

function CallbackHandlerStub(result, context) {
}

function ProcessCallBackError(message, context) {
    window.alert(message);
}

// The server answers the hot spots as <area> elements of the image map.
function HotSpotCallbackHandler(result, context) {
    var image = MnemoschemeImage();
    if (!image || !image.useMap) return;
    var map = document.getElementsByName(image.useMap.replace('#', ''))[0];
    if (map) map.innerHTML = result.replace(/^<map[^>]*>/i, '').replace(/<\/map>$/i, '');
}

function WrapResult(points, template, mark) {
    var parts = template.split(mark);
    return parts[0] + points.x + parts[1] + points.y + parts[2];
}

function NavigateTo(url, target) {
    window.open(url, target);
}

function SetDisplay(id, show) {
    var element = document.getElementById(id);
    if (!element) return null;
    if (show === undefined) show = element.style.display == 'none';
    element.style.display = show ? 'block' : 'none';
    return element;
}

function ShowMessagePanel(id) {
    SetDisplay(id, true);
}

function ShowInputValuePanel(id) {
    SetDisplay(id);
    return true;
}

function ShowInputValuePanelEx(result, context) {
    if (result) eval(result);
}

function ShowConditionCommentPanel(id, show, reactionId, primitiveFullName) {
    SetDisplay(id, show);
    if (reactionId !== undefined) {
        var reaction = document.getElementById('m_ackReactionIdHiddenField');
        if (reaction) reaction.value = reactionId;
        var primitive = document.getElementById('HiddenPrimitiveFullName');
        if (primitive) primitive.value = primitiveFullName;
    }
    return false;
}

// Collapsed panels (Controls/CollapsedPanel) and the error details.
function ChangePanelView(linkId) {
    var link = document.getElementById(linkId);
    if (!link) return;
    var panel = SetDisplay(link.getAttribute('panelid'));
    var image = document.getElementById(linkId + '_img');
    if (panel && image) {
        var expanded = panel.style.display != 'none';
        image.src = expanded ? image.getAttribute('collapsedUrl') : image.getAttribute('expandedUrl');
        image.title = expanded ? image.getAttribute('collapsedTooltip') : image.getAttribute('expandedTooltip');
    }
}

function ToggleDivState(id) {
    SetDisplay(id);
    return false;
}

// Commands frame: shows or hides the project tree frame of the parent frameset.
function ShowHideProjectTree() {
    var frame = window.parent.frames['tree'];
    if (frame && frame.frameElement) {
        var element = frame.frameElement;
        element.style.display = element.style.display == 'none' ? '' : 'none';
    }
    return false;
}

// Alarm sound: polls the server and plays the alarm sound it names.
var SoundPlayer = null;

function PlaySound(result, context) {
    var commands = result ? result.split(';') : [];
    for (var i = 0; i < commands.length; i++) {
        var command = commands[i].split('^');
        if (command[0] == 'START') {
            if (SoundPlayer) SoundPlayer.pause();
            SoundPlayer = new Audio('Sound.ashx' + window.location.search);
            SoundPlayer.loop = true;
            SoundPlayer.play();
        } else if (command[0] == 'STOP' && SoundPlayer) {
            SoundPlayer.pause();
            SoundPlayer = null;
        }
    }
}

function PollSound(projectName, projectItemId, refreshRate) {
    window.setInterval(function () { CallServer(encodeURIComponent(projectName + ';' + projectItemId)); }, refreshRate);
}
