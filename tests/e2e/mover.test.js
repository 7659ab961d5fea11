// Drives the example page, served by example/serve.sh, in Debian's Chromium.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { spawn } = require('node:child_process');
const path = require('node:path');
const { chromium } = require('playwright-core');

const url = 'http://127.0.0.1:8080/Default.aspx';
let server, browser;

before(async () => {
  server = spawn('bash', [path.join(__dirname, '../../example/serve.sh')], { detached: true, stdio: 'ignore' });
  // The first request waits while Mono compiles the page.
  for (let i = 0; ; i++) {
    try { if ((await fetch(url)).ok) break; } catch (e) { if (i > 120) throw e; }
    await new Promise(resolve => setTimeout(resolve, 1000));
  }
  browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: ['--no-sandbox', '--disable-gpu',
    '--disable-background-networking', '--disable-component-update', '--disable-sync', '--no-first-run'] });
});

after(async () => {
  if (browser) await browser.close();
  process.kill(-server.pid);
});

const values = (page, id) => page.$$eval('#' + id + ' option', options => options.map(o => o.value));

test('items move in the browser and the server reads them after the postback', async () => {
  const page = await browser.newPage();
  await page.goto(url);
  assert.strictEqual(await page.locator('script[src="bhMover_js.js"]').count(), 1);

  await page.selectOption('#FruitMover_leftlstbox', ['apple', 'cherry']);
  await page.click('#FruitMover_left2rightbtn');
  assert.deepStrictEqual(await values(page, 'FruitMover_leftlstbox'), ['banana']);
  assert.deepStrictEqual(await values(page, 'FruitMover_rightlstbox'), ['apple', 'cherry']);

  await page.selectOption('#ColourMover_rightlstbox', ['b']);
  await page.click('#ColourMover_right2leftbtn');
  assert.deepStrictEqual(await values(page, 'ColourMover_leftlstbox'), ['r', 'g', 'b']);

  await Promise.all([page.waitForNavigation(), page.click('#Submit')]);
  assert.strictEqual(await page.textContent('#ServerView'),
    'FruitMover.LeftItems: banana' + 'FruitMover.RightItems: apple (selected) cherry (selected)'
    + 'ColourMover.LeftItems: r g b (selected)' + 'ColourMover.RightItems:');
  assert.deepStrictEqual(await values(page, 'FruitMover_rightlstbox'), ['apple', 'cherry']);
  assert.strictEqual(await page.$$eval('#FruitMover_rightlstbox option:checked', o => o.length), 2);
  assert.deepStrictEqual(await values(page, 'ColourMover_leftlstbox'), ['r', 'g', 'b']);
});
